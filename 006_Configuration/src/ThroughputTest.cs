using System;
using System.Xml;

namespace Configuration
{
	internal class ThroughputTest
	{
		/// <summary>
		/// Imports three batches for the same GUID and key, with date ranges of 10 to 20, 25 to 30,
		/// and then 20 to 25 January 2000. The third batch arrives last and fills the gap between
		/// the first two.
		/// </summary>
		public static void RunImportBatches()
		{
			using (B.ParserService parser = e.ParserServiceFactory.A(StringTable.StringValue131()))
			{
                f.fc importer = new f.fc();

                var batchGuid = new Guid(StringTable.StringValue132());

				G.GS definition = ((d.dB<string, G.GS>)c.ServiceRegistry<G.Gs>.a()).A(StringTable.StringValue031());

				var key = StringTable.StringValue133();
                
                foreach (var batch in new[] {1, 2, 3})
                {

                    var records = new f.fB();

                    var record = new f.fa();
					records.Add(record);

					var startDate = DateTime.MinValue;

					var endDate = DateTime.MinValue;

					if (batch == 1)
					{
                        record.A(new f.fA(((d.dB<string, G.GQ>)definition.a()).A(StringTable.StringValue030()), new c.cR(StringTable.StringValue134(), D.DI.String)));
                        startDate = new DateTime(2000, 1, 10);

						endDate = new DateTime(2000, 1, 20);
					}

					if (batch == 2)
					{
                        record.A(new f.fA(((d.dB<string, G.GQ>)definition.a()).A(StringTable.StringValue030()), new c.cR(StringTable.StringValue134(), D.DI.String)));
                        startDate = new DateTime(2000, 1, 25);

						endDate = new DateTime(2000, 1, 30);
					}

					if (batch == 3)
					{
                        record.A(new f.fA(((d.dB<string, G.GQ>)definition.a()).A(StringTable.StringValue030()), new c.cR(StringTable.StringValue134(), D.DI.String)));

                        startDate = new DateTime(2000, 1, 20);

						endDate = new DateTime(2000, 1, 25);
					}

                    importer.A(parser, batchGuid, new f.fC(key, null, definition), records, startDate, endDate);
                }
            }
		}
		public static void RunLoadTest()
		{
			// The setup statements and the two XML loads share one transaction, committed by
			// transaction.a() at the end.
			using (var transaction = new B.Bu(e.ParserServiceFactory.A(StringTable.StringValue135())))
			{
				var parser = e.ParserServiceFactory.A();
                parser.b().A(b.bD.A(c.ServiceRegistry<B.AppContext>.a().b(StringTable.StringValue136())));

				transaction.A().b().A(b.bD.A(c.ServiceRegistry<B.AppContext>.a().b(StringTable.StringValue137())));

				using (var reader = XmlReader.Create(c.ServiceRegistry<B.AppContext>.a().b(StringTable.StringValue138()), new XmlReaderSettings() {CloseInput = true, IgnoreComments = true, IgnoreWhitespace = true}))
				{
                    B.Bx.A(reader, transaction.A(), StringTable.StringValue139(), null);
				}

                transaction.A().b().A(b.bD.A(c.ServiceRegistry<B.AppContext>.a().b(StringTable.StringValue140())));

				using (var jView = XmlReader.Create(c.ServiceRegistry<B.AppContext>.a().b(StringTable.StringValue141()), new XmlReaderSettings() {CloseInput = true, IgnoreComments = true, IgnoreWhitespace = true}))
				{
                    B.Bx.A(jView, transaction.A(), StringTable.StringValue139(), null);
				}

                transaction.A().b().A(StringTable.StringValue142(), null);
				transaction.a();
			}

            e.ParserServiceFactory.A().a(StringTable.StringValue143());

			var startTime = DateTime.Now;

			var Count = 0;

			// The monitor polls the stored row count and prints the inserts so far and the rate,
			// computed as Count / elapsed ms * 1000. For example, 500 inserts in 2000 ms gives 250
			// per second.
			var monitorThread = new System.Threading.Thread(new System.Threading.ThreadStart(delegate
			{
				while (true)
				{
					using (B.ParserService monitorParser = e.ParserServiceFactory.A(StringTable.StringValue168()))
					{
						// Takes the same lock as the insert loop, so Count and the row count are
						// read between inserts and never in the middle of one.
						lock (typeof(ThroughputTest))
						{
							var dtable = monitorParser.C(StringTable.StringValue169());

                            var rowCount = System.Convert.ToInt32(dtable.Rows[0][StringTable.StringValue170()]);

							if (Count != rowCount)
							{
                                System.Console.WriteLine(StringTable.StringValue171(), Count, rowCount, (Count / (DateTime.Now - startTime).TotalMilliseconds * 1000));
							}
						}
					}
				}
			}));

            monitorThread.Start();

			// Inserts run until the process is stopped, each one under the lock shared with the
			// monitor.
			while (true)
			{
				lock (typeof(ThroughputTest))
				{
					++Count;
                    e.ParserServiceFactory.A().a(string.Format(StringTable.StringValue144(), Guid.NewGuid().ToString(StringTable.StringValue091())));
				}
			}
		}
	}
}
