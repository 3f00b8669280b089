/*
 * Limits development logging to the console by first removing every provider registered before it.
 */
using Microsoft.Extensions.Logging;

namespace SyleFen.WebApi.Extension
{
    public class AppLogging
    {
        public static void ConfigureDevelopment(ILoggingBuilder logging)
        {
            logging.ClearProviders();
            logging.AddConsole();
        }
    }
}
