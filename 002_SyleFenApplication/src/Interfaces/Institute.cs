/*
 * Describes one configured institute: a key, title, API version, a database connection value (Db)
 * and an address, all defaulting to empty; Clone returns a shallow member copy.
 */
namespace SyleFen.Application.Interfaces
{
    public class Institute : ICloneable
    {
        public string Key { get; set; } = "";
        public string Title { get; set; } = "";
        public string ApiVersion { get; set; } = "";
        public string Db { get; set; } = "";
        public string ApiAddressFromDb { get; set; } = "";

        public object Clone() => MemberwiseClone();
    }
}
