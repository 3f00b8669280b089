/*
 * Reports version, key, name and database version as nullable strings, plus an AdditionalData
 * dictionary that the constructor creates empty, so callers can add entries without checking for
 * null.
 */
using System.Collections.Generic;

namespace SyleFen.WebApi.Model
{
    public class VersionModel
    {
        public VersionModel()
        {
            AdditionalData = new Dictionary<string, string>();
        }

        public string? Version { get; set; }
        public string? Key { get; set; }
        public string? Name { get; set; }
        public string? DatabaseVersion { get; set; }
        public Dictionary<string, string> AdditionalData { get; set; }
    }
}
