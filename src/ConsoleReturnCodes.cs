/*
 * Exit codes returned by ConsoleApplication.Run(args): 0 for success, -1 when an exception carries
 * no code of its own, and 1000 and 1001 for the no-argument and help early exits, with further
 * named codes grouped by the thousand.
 */
namespace TELTATRO.ConsoleKit
{
    public static class ConsoleReturnCodes
    {
        public const int Zero = 0;
        public const int ConsoleErrorCode = -1;
        public const int ZeroArguments = 1000;
        public const int ShowHelp = 1001;
        public const int InvalidArguments = 1002;
        public const int UnlicensedProduct = 2000;
        public const int ProductNotActivated = 2001;
        public const int InvalidActivationCode = 2002;
        public const int LicenseExpired = 2003;
        public const int EvaluationExpired = 2004;
        public const int TrialExpired = 2005;
        public const int SessionRequestFailed = 2008;
        public const int SessionTimeout = 2009;
    }
}
