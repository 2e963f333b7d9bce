using System;
using App.Catalog;
using App.Storage.Xml;
using b;
using DataAccess;
using Expressions;
using PdfSharp.Drawing;
using Renlaza.FXWF;
using Reporting;
using Sql;

namespace App.Bootstrap
{
	public static partial class AppBootstrap
	{
		/// <summary>
		/// Registers the factories of every service. The services are created on first use. With
		/// initialize set, the project database is upgraded when the project context is created,
		/// and the scan groups and templates are set up when they are created. The PDF font resolver
		/// goes in before the first XFont. The Windows Forms UI service is registered by the starts
		/// that show windows (GuiAbstractionWF.Register), so the console tool and the web interface
		/// run without a display.
		/// </summary>
		public static void RunWithMode(bool offline, bool initialize, string endpointOverride)
		{
			DejaVuFontResolver.Install();
			ServiceFactory factory = new ServiceFactory();
			factory.IsOffline = offline;
			factory.EndpointOverride = endpointOverride;
			projectContextInitializer = initialize ? new Action<DatabaseManager>(InitializeProjectContext) : null;
			scanGroupInitializer = initialize ? new Action<ScanGroupRegistry>(InitializeScanGroupRegistry) : null;
			templateInitializer = initialize ? new Action<TemplateProcessor>(InitializeTemplateProcessor) : null;
			Singleton<DataStore>.SetFactory(factory.CreateDataStore);
			Singleton<PathResolver>.SetFactory(() => Singleton<DataStore>.GetInstance());
			Singleton<LoggerBase>.SetFactory(factory.CreateErrorLogger);
			Singleton<Logger>.SetFactory(factory.CreateErrorLog);
			Singleton<StringLocalizer>.SetFactory(CreateCultureContext);
			Singleton<DatabaseManager>.SetFactory(CreateProjectContext, projectContextInitializer);
			Singleton<MetadataSchema>.SetFactory(CreateMetadataSchema);
			Singleton<ImageStore>.SetFactory(CreateIconSource);
			Singleton<LicenseList>.SetFactory(CreateScheduleRegistry);
			Singleton<ScanGroupRegistry>.SetFactory(CreateScanGroupRegistry, scanGroupInitializer);
			Singleton<ScriptRegistry>.SetFactory(CreateScriptRegistry);
			Singleton<ScanManager>.SetFactory(CreateScanManager);
			Singleton<ImportSession>.SetFactory(CreateImportSession);
			Singleton<NodeService>.SetFactory(CreateNodeService, factory.InitializeNodeService);
			Singleton<TemplateProcessor>.SetFactory(CreateTemplateProcessor, templateInitializer);
		}
	}
}
