using SyleFen.DataLayer.Models;

namespace SyleFen.DataLayer.Repositories;

/// <summary>
/// Report data contract. Reports are defined in data: a key leads to the report's info, design and
/// fields, and Report then runs a stored procedure named by the caller. That name should come from
/// the report info, not from user input. Page numbering starts from a base the procedure decides. A
/// null rowsPerPage or sortDirection is passed as null, so the procedure's own default applies.
/// Each filter is a column name with a value; the rows come back as untyped objects because their
/// columns change from one report to the next.
/// </summary>
public interface IReportRepository : IGenericRepository
{
    /// <summary>
    /// نمایش اطلاعات کسترشی گزارش
    /// </summary>
    /// <param name="credential">اطلاعات نویسه گردان مربوط به کاربر متصل شونده</param>
    /// <param name="reportKey">کلید گزارش</param>
    Task<ReportInfo> STP_API_GetReport(CredentialModel credential, string reportKey);

    /// <summary>
    /// نمایش فرمت گزارش
    /// </summary>
    /// <param name="credential">اطلاعات نویسه گردان مربوط به کاربر متصل شونده</param>
    /// <param name="reportKey">کلید گزارش</param>
    Task<List<ReportDesign>> STP_API_GetReportDesign(CredentialModel credential, string reportKey);

    /// <summary>
    /// نمایش فیلد ها گزارش
    /// </summary>
    /// <param name="credential">اطلاعات نویسه گردان مربوط به کاربر متصل شونده</param>
    /// <param name="reportKey">کلید گزارش</param>
    Task<List<ReportField>> STP_API_GetReportFields(CredentialModel credential, string reportKey);

    /// <summary>
    /// نمایش لیست گزارش هایی که دسترسی داده شده
    /// </summary>
    /// <param name="credential">اطلاعات نویسه گردان مربوط به کاربر متصل شونده</param>
    Task<List<ReportInfo>> STP_API_SelectReports(CredentialModel credential);

    /// <summary>
    /// ابزار خواندن داده های گزارش
    /// </summary>
    /// <param name="credential">اطلاعات نویسه گردان مربوط به کاربر متصل شونده</param>
    /// <param name="storedProcedure">نام روال ذخیره شده</param>
    /// <param name="page">شماره صفحه</param>
    /// <param name="rowsPerPage">تعداد سطر در صفحه</param>
    /// <param name="sort">ترتیب مرتب سازی</param>
    /// <param name="sortDirection">روند مرتب سازی</param>
    /// <param name="accountId">کد صورتحساب</param>
    /// <param name="filters">لیست فیلترها (مقدار ستون- نام ستون)</param>
    Task<List<object>> Report(CredentialModel credential, string storedProcedure, int page, int? rowsPerPage, string sort, int? sortDirection,
        int? accountId, List<(string columnName, object value)> filters);
}
