/*
 * One report filter: a string key paired with an untyped value.
 */
namespace SyleFen.WebApi.Model.Report
{
    public class ReportFilterModel
    {
        public string Key { get; set; }
        public object Value { get; set; }
    }
}
