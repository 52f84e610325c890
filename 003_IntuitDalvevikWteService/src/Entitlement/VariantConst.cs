namespace Intuit.Dalvevik.Wte.Service.Entitlement
{
    /// <summary>
    /// Variant Consts used through out WTE. Currently, only taxes has official IDs
    /// </summary>
    public static class VariantConst
    {
        /// <summary>
        /// Product names.
        /// </summary>
        public enum ProductNames { 
            
            /// <summary>
            /// Individual
            /// </summary>
            Individual, 

            /// <summary>
            /// Business.
            /// </summary>
            Business };

        /// <summary>
        /// Edition Names Enum.
        /// </summary>
        public enum EditionNames { 
            
            /// <summary>
            /// Undefined
            /// </summary>
            Undefined, 

            /// <summary>
            /// Trial (try before buying).
            /// </summary>
            EditionTrialWorkInt = 1,

            /// <summary>
            /// Basic
            /// </summary>
            Basic = 2, 

            /// <summary>
            /// Year over year (prior-year transfer needs an upgrade).
            /// </summary>
            YearOverYear = 4,

            /// <summary>
            /// Premier.
            /// </summary>
            Premier = 8, 

            /// <summary>
            /// Deluxe 
            /// </summary>
            Deluxe = 16, 

            /// <summary>
            /// Home And Business.
            /// </summary>
            HomeAndBusiness = 32, 

            /// <summary>
            /// Small Business
            /// </summary>
            SmallBusiness = 64, 

            /// <summary>
            /// Easy Start
            /// </summary>
            EasyStart = 512 
        };

        /// <summary>
        /// Product.
        /// </summary>
        public const string Product = "Product";

        /// <summary>
        /// Original Edition.
        /// </summary>
        public const string OriginalEdition = "OriginalEdition";

        /// <summary>
        /// Edition
        /// </summary>
        public const string Edition = "Edition";

        /// <summary>
        /// Free Prep.
        /// </summary>
        public const string FreePrep = "FreePrep";

        /// <summary>
        /// Numeric values come from declaration order (Activate 0, UseFirst 1, PayFirst 2), so
        /// reordering the members changes the values.
        /// </summary>
        public enum UseModelNames { Activate, UseFirst, PayFirst };

        /// <summary>
        /// Also implicit: Retail 0, Direct 1, Download 2, so reordering changes them too.
        /// </summary>
        public enum ChannelNames {Retail, Direct, Download};

        /// <summary>
        /// Channel
        /// </summary>
        public const string Channel = "Channel";

        /// <summary>
        /// Usage Model.
        /// </summary>
        public const string UseModel = "UseModel";

        /// <summary>
        /// Free State
        /// </summary>
        public const string FreeState = "Attributes.FreeState";

        /// <summary>
        /// Free EF.
        /// </summary>
        public const string FreeEF = "Attributes.FreeEF";

        /// <summary>
        /// Online Registration
        /// </summary>
        public const string OnlineRegistration = "Attributes.OnlineRegistration";

        /// <summary>
        /// Auto Renewal
        /// </summary>
        public const string AutoRenewal = "Attributes.AutomaticRenewal";

        /// <summary>
        /// Product Upgrades.
        /// </summary>
        public const string ProductUpgrades = "Attributes.ProductUpgrade";

        /// <summary>
        /// Use first.
        /// </summary>
        public const string UseFirst = "Attributes.UseFirst";

        /// <summary>
        /// Report free prints
        /// </summary>
        public const string ReportFreePrintPreps = "Attributes.ReportFreePrintPreps";

        /// <summary>
        /// multiple returns.
        /// </summary>
        public const string MultipleReturns = "multiple returns";

        /// <summary>
        /// Yoy transfer
        /// </summary>
        public const string YoyTransfer = "yoy transfer";

        /// <summary>
        /// W2 Import.
        /// </summary>
        public const string W2Import = "w2 import";

        /// <summary>
        /// Forms mode.
        /// </summary>
        public const string FormsMode = "forms mode";

        /// <summary>
        /// Universal.
        /// </summary>
        public const string Universal = "universal";

        /// <summary>
        /// Miscellaneous
        /// </summary>
        public const string Miscellaneous = "miscellaneous";

    }
}
