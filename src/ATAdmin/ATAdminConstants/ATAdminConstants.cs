/*
 * Holds the parts of the admin service address and the key that ATAdminNetwork sends. URL joins
 * scheme, host and base path on every read, and Path lists route suffixes that match the strings
 * the network calls build by hand.
 */
namespace ATAdmin.ATAdminConstants {
	public class Server {
        public const string AdminApiKey = "YOUR_ADMIN_API_KEY";
		private const string scheme = "https://";
		private const string host = "admin-api.amazonpinata.com";
		private const string basePath = "/v1";
		public static string URL { get { return System.Environment.GetEnvironmentVariable("AT_ADMIN_SERVER_URL") ?? scheme + host + basePath; } }
    }

	public class Path {
		public const string Prizes = "/prizes";
		public const string Requirements = "/requirements";
		public const string Tournaments = "/tournaments";
        public const string Series = "/series";
        public const string Close = "/close";
	}
}
