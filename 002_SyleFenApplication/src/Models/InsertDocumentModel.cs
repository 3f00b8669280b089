namespace SyleFen.Application.Models;

public class InsertDocumentModel
{
    public int LocalId { get; set; }
    public DateTime DocumentDate { get; set; }
    public DateTime RegisterDateTime { get; set; }
    public string Comment { get; set; } = "";
    public int ProjectId { get; set; }
    public List<InsertDocumentItemModel> Items { get; set; } = new();
}

public class InsertDocumentItemModel
{
    public int LocalId { get; set; }
    public decimal AmountIn { get; set; }
    public decimal AmountOut { get; set; }
    public int SrcAccountId { get; set; }
    public int DesAccountId { get; set; }
    public string Comment { get; set; } = "";
    public CheckGetModel? CheckGet { get; set; }
    public CheckGiveModel? CheckGive { get; set; }
    public DocumentItemBankModel? Bank { get; set; }
}

/// <summary>
/// A received cheque.
/// </summary>
public class CheckGetModel
{
    public string Serial { get; set; } = "";
    public string Sayad { get; set; } = "";
    public string Comment { get; set; } = "";
    public DateTime Date { get; set; }
    public int? PersonId { get; set; }
    public string BankAccountNumber { get; set; } = "";
    public string FinancialInstitution { get; set; } = "";
}

/// <summary>
/// A given cheque.
/// </summary>
public class CheckGiveModel
{
    public string Serial { get; set; } = "";
    public string Sayad { get; set; } = "";
    public string Comment { get; set; } = "";
    public DateTime Date { get; set; }
    public int? PersonId { get; set; }
    public int AccountId { get; set; }
}

/// <summary>
/// A card payment's bank answer.
/// </summary>
public class DocumentItemBankModel
{
    public int State { get; set; }
    public string RefNum { get; set; } = "";
    public string ResNum { get; set; } = "";
    public string TerminalId { get; set; } = "";
    public string CardNumber { get; set; } = "";
}
