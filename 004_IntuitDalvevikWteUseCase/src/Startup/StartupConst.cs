namespace Intuit.Dalvevik.Wte.UseCase.Startup
{
	/// <summary>
	/// This class containts Startup 
	/// </summary>
	public class StartupConst
	{
		/// <summary>
		/// The product resource key
		/// </summary>
		public const string ProductResources = "Intuit.Dalvevik.Wte.UseCase.Startup.ProductResources";
		/// <summary>
		/// The xpath for configuration file
		/// </summary>
		public const string SplashScreenImageXPath = "//@splash";
		/// <summary>
		/// The install directory key
		/// </summary>
		public const string InstDirKey = "UninstallInfo.InstDir";
		///<summary>
		///The license acceptance flag key
		///</summary>
		public const string UserAcceptLicenseKey = "Intuit.Dalvevik.Wte.UseCase.Startup.LicenseAgreementResponse";
		///<summary>
		///The license acceptance flag key
		///</summary>
		public const string LicenseFlagKey = "ShowLicenseAgreement";
	}
}
