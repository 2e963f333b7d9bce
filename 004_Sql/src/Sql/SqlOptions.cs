/*
 * Carries the settings that SQL rendering reads: target dialect and variant, parameter use,
 * keyword case and other flags, plus a timestamp and a parameter dictionary. Because it is a
 * struct, a copy gets its own flags but shares the single NamedValueDictionary created by the
 * constructor. default(SqlOptions) has no dictionary and every flag set to false.
 */
using System;
using System.Globalization;

namespace Sql {
    public struct SqlOptions {
        private readonly ProviderKind dialect;
        private readonly ParseOptions dialectVariants;
        private bool useParameter;
        private bool recycleParameter;
        private bool lowerCaseKeywords;
        private bool genOracleJoinCondition;
        private bool useColumnAlias;
        private bool parenthesizeBoolOpsAlways;
        private SqlNode originalNode;
        private DateTime now;
        private readonly NamedValueDictionary valueParameters;

        /// <summary>
        /// Parameters start used and recycled with lower-case keywords, while
        /// GenOracleJoinCondition, UseColumnAlias and ParenthesizeBoolOpsAlways start off. Now is
        /// fixed here, so every use of one options value sees the same time.
        /// </summary>
        public SqlOptions(ProviderKind asqlDialect, ParseOptions asqlDialectVariant) {
            this.dialect = asqlDialect;
            this.dialectVariants = asqlDialectVariant;
            this.valueParameters = new NamedValueDictionary();
            this.useParameter = true;
            this.recycleParameter = true;
            this.genOracleJoinCondition = false;
            this.useColumnAlias = false;
            this.lowerCaseKeywords = true;
            this.now = DateTime.Now;
            this.parenthesizeBoolOpsAlways = false;
            this.originalNode = null;
        }

        /// <summary>
        /// Options for RenlazaProvider with variant iv and parameters off; SqlNode.ToString uses
        /// these.
        /// </summary>
        public static SqlOptions Create(bool aParenthesizeBoolOpsAlways) {
            var sb = new SqlOptions(ProviderKind.RenlazaProvider, ParseOptions.iv) {
                ParenthesizeBoolOpsAlways = aParenthesizeBoolOpsAlways,
                UseParameter = false
            };
            return sb;
        }
        public static SqlOptions CreateDefault() {
            return Create(false);
        }

        public ProviderKind SqlDialect {
            get {
                return this.dialect;
            }
        }
        public ParseOptions SqlDialectVariants {
            get {
                return this.dialectVariants;
            }
        }
        /// <summary>
        /// Fixed at 255 whatever the dialect.
        /// </summary>
        public int StringMaxCharLen {
            get {
                return 255;
            }
        }
        /// <summary>
        /// Setters change only the copy they are called on, so pass options by ref or assign them
        /// back to keep a change.
        /// </summary>
        public bool UseParameter {
            get {
                return this.useParameter;
            }
            set {
                this.useParameter = value;
            }
        }
        public bool RecycleParameter {
            get {
                return this.recycleParameter;
            }
            set {
                this.recycleParameter = value;
            }
        }
        public bool MakeKeywordsLowerCase {
            get {
                return this.lowerCaseKeywords;
            }
            set {
                this.lowerCaseKeywords = value;
            }
        }
        public bool GenOracleJoinCondition {
            get {
                return this.genOracleJoinCondition;
            }
            set {
                this.genOracleJoinCondition = value;
            }
        }
        public bool UseColumnAlias {
            get {
                return this.useColumnAlias;
            }
            set {
                this.useColumnAlias = value;
            }
        }
        public bool ParenthesizeBoolOpsAlways {
            get {
                return this.parenthesizeBoolOpsAlways;
            }
            set {
                this.parenthesizeBoolOpsAlways = value;
            }
        }
        public SqlNode OriginalNodeInColumnAliasExpand {
            get {
                return this.originalNode;
            }
            set {
                this.originalNode = value;
            }
        }
        public DateTime Now {
            get {
                return this.now;
            }
        }
        public NamedValueDictionary SqlValueParameters {
            get {
                return this.valueParameters;
            }
        }

        /// <summary>
        /// The invariant culture keeps casing the same under every machine locale; setting
        /// MakeKeywordsLowerCase to false gives upper case.
        /// </summary>
        public string ApplyKeywordCase(string inputString) {
            if (!this.lowerCaseKeywords) {
                return inputString.ToUpper(
                    CultureInfo.InvariantCulture);
            }
            return inputString.ToLower(
                CultureInfo.InvariantCulture);
        }
    }
}
