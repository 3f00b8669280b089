/*
 * Names a stored procedure and a page number, with optional rows per page, sort, sort direction,
 * account id and filter list; unset optional values stay null.
 */
using System.Collections.Generic;

namespace SyleFen.WebApi.Model.Report
{
    public class ReportRequestModel
    {
        public string StoredProcedure { get; set; }
        public int Page { get; set; }
        public int? RowsPerPage { get; set; }
        public string? Sort { get; set; }
        public int? SortDirection { get; set; }
        public int? AccountId { get; set; }
        public List<ReportFilterModel>? Filters { get; set; }
    }
}
