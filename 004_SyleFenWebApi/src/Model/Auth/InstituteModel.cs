namespace SyleFen.WebApi.Model.Auth
{
    /// <summary>
    /// One tenant entry; Key is matched against the token's system claim to choose Db.
    /// </summary>
    public class InstituteModel
    {
        public string Key { get; set; } = "";
        public string Title { get; set; } = "";
        public string ApiVersion { get; set; } = "";
        public string Db { get; set; } = "";
    }
}
