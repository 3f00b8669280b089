/*
 * Pairs a URL with a token; neither has a default, so both stay null unless set.
 */
namespace SyleFen.WebApi.Model.SbModels
{
    public class SbHookConsumer
    {
        public string Url { get; set; }
        public string Token { get; set; }
    }
}
