/*
 * Wraps product-related stored procedures: products, their images, barcodes, colors, sizes, groups
 * and types, warehouses and stock remains. Every method builds a Dapper DynamicParameters bag,
 * lets the credential add its own entries first, adds the call's arguments, and runs the procedure
 * of the same name on Context.Connection.Value. List results are materialized with ToList, and
 * single-row lookups take the first row. Id lists travel as table-valued parameters built by
 * ConvertToTable. STP_API_SelectProducts alone rescales percentages after reading.
 */
using Dapper;
using Microsoft.Extensions.Logging;
using SyleFen.DataLayer.Context;
using SyleFen.DataLayer.DbTypes;
using SyleFen.DataLayer.Models;
using System.Data;

namespace SyleFen.DataLayer.Repositories;

/// <summary>
/// The primary constructor hands context and logger to GenericRepository; the methods reach the
/// database through the inherited Context.
/// </summary>
public class ProductRepository(DatabaseContext context, ILogger logger) : GenericRepository(context, logger), IProductRepository
{

    #region Methods
    /// <summary>
    /// Returns stock rows only for the variations listed in productIds within one warehouse; the
    /// whole list goes to the procedure in one round trip.
    /// </summary>
    public async Task<List<ProductVariation>> STP_API_GetAvailableProducts(CredentialModel credential, int wareHouseId, List<ProductVariationType> productIds)
    {
        DynamicParameters prm = new DynamicParameters();

        // AddToParameters returns a bag, and the result is reassigned so the call's own arguments
        // are added to whatever it returns; the same pattern opens every method below.
        prm = credential.AddToParameters(prm);
        prm.Add("WareHouseId", wareHouseId);
        // The list becomes a table sent as the SQL table type "ProductVariation", so its columns
        // must line up with that type. Dapper strips a leading "@", so this binds like the
        // unprefixed names.
        prm.Add("@ProductIds", productIds.ConvertToTable().AsTableValuedParameter("ProductVariation"));

        var q = await Context.Connection.Value.QueryAsync<ProductVariation>("STP_API_GetAvailableProducts", prm, commandType: CommandType.StoredProcedure);
        return q.ToList();
    }
    public async Task<Product> STP_API_GetProduct(CredentialModel credential, int id)
    {
        DynamicParameters prm = new DynamicParameters();

        prm = credential.AddToParameters(prm);
        prm.Add("ID", id);

        // Any rows past the first are read and dropped. When the procedure returns nothing, the
        // caller gets the type's default rather than an exception.
        var q = await Context.Connection.Value.QueryAsync<Product>("STP_API_GetProduct", prm, commandType: CommandType.StoredProcedure);
        return q.FirstOrDefault();
    }
    public async Task<List<ProductImage>> STP_API_GetProductImages(CredentialModel credential, int[] productIds)
    {
        DynamicParameters prm = new DynamicParameters();

        prm = credential.AddToParameters(prm);
        // Plain ints cannot be converted directly, so each is wrapped in an Ids object to build a
        // one-column table for the "Ids" table type. An empty array sends an empty table; a null
        // array throws from Select before any database call.
        prm.Add("@ProductIds", productIds.Select(s => new Ids() { Id = s }).ToList().ConvertToTable().AsTableValuedParameter("Ids"));

        var q = await Context.Connection.Value.QueryAsync<ProductImage>("STP_API_GetProductImages", prm, commandType: CommandType.StoredProcedure);
        return q.ToList();
    }
    public async Task<double> STP_API_GetProductRemain(CredentialModel credential, int productId, int wareHouseId)
    {
        DynamicParameters prm = new DynamicParameters();

        prm = credential.AddToParameters(prm);
        prm.Add("ProductId", productId);
        prm.Add("WareHouseId", wareHouseId);

        // Only the first column of the first row is read. Dapper yields default(double), i.e. 0,
        // when there is no row or the value is NULL, so "no stock" and "no record" look the same.
        var q = await Context.Connection.Value.ExecuteScalarAsync<double>("STP_API_GetProductRemain", prm, commandType: CommandType.StoredProcedure);
        return q;
    }
    /// <summary>
    /// This and the following parameterless selects differ only in procedure name and row type; any
    /// filtering by user or company comes solely from what the credential adds.
    /// </summary>
    public async Task<List<ProductBarcode>> STP_API_SelectProductBarcodes(CredentialModel credential)
    {
        DynamicParameters prm = new DynamicParameters();

        prm = credential.AddToParameters(prm);

        var q = await Context.Connection.Value.QueryAsync<ProductBarcode>("STP_API_SelectProductBarcodes", prm, commandType: CommandType.StoredProcedure);
        return q.ToList();
    }
    public async Task<List<Color>> STP_API_SelectColors(CredentialModel credential)
    {
        DynamicParameters prm = new DynamicParameters();

        prm = credential.AddToParameters(prm);

        var q = await Context.Connection.Value.QueryAsync<Color>("STP_API_SelectColors", prm, commandType: CommandType.StoredProcedure);
        return q.ToList();
    }
    public async Task<List<ProductColor>> STP_API_SelectProductColors(CredentialModel credential)
    {
        DynamicParameters prm = new DynamicParameters();

        prm = credential.AddToParameters(prm);

        var q = await Context.Connection.Value.QueryAsync<ProductColor>("STP_API_SelectProductColors", prm, commandType: CommandType.StoredProcedure);
        return q.ToList();
    }
    public async Task<List<ProductSize>> STP_API_SelectProductSizes(CredentialModel credential)
    {
        DynamicParameters prm = new DynamicParameters();

        prm = credential.AddToParameters(prm);

        var q = await Context.Connection.Value.QueryAsync<ProductSize>("STP_API_SelectProductSizes", prm, commandType: CommandType.StoredProcedure);
        return q.ToList();
    }
    public async Task<List<Size>> STP_API_SelectSizes(CredentialModel credential)
    {
        DynamicParameters prm = new DynamicParameters();

        prm = credential.AddToParameters(prm);

        var q = await Context.Connection.Value.QueryAsync<Size>("STP_API_SelectSizes", prm, commandType: CommandType.StoredProcedure);
        return q.ToList();
    }
    public async Task<List<ProductGroup>> STP_API_SelectProductGroups(CredentialModel credential)
    {
        DynamicParameters prm = new DynamicParameters();

        prm = credential.AddToParameters(prm);

        var q = await Context.Connection.Value.QueryAsync<ProductGroup>("STP_API_SelectProductGroups", prm, commandType: CommandType.StoredProcedure);
        return q.ToList();
    }
    public async Task<List<ProductImageStatus>> STP_API_SelectProductHaveImage(CredentialModel credential)
    {
        DynamicParameters prm = new DynamicParameters();

        prm = credential.AddToParameters(prm);

        var q = await Context.Connection.Value.QueryAsync<ProductImageStatus>("STP_API_SelectProductHaveImage", prm, commandType: CommandType.StoredProcedure);
        return q.ToList();
    }
    public async Task<List<ProductRemainVariation>> STP_API_SelectProductRemainVariations(CredentialModel credential)
    {
        DynamicParameters prm = new DynamicParameters();

        prm = credential.AddToParameters(prm);

        var q = await Context.Connection.Value.QueryAsync<ProductRemainVariation>("STP_API_SelectProductRemainVariations", prm, commandType: CommandType.StoredProcedure);
        return q.ToList();
    }
    /// <summary>
    /// Paging is left to the procedure: MinProductId and PageCount are forwarded unchanged, and the
    /// caller chooses the next MinProductId from the rows returned.
    /// </summary>
    public async Task<List<Product>> STP_API_SelectProducts(CredentialModel credential, int minProductId, int pageCount)
    {
        DynamicParameters prm = new DynamicParameters();

        prm = credential.AddToParameters(prm);
        prm.Add("MinProductId", minProductId);
        prm.Add("PageCount", pageCount);

        var q = await Context.Connection.Value.QueryAsync<Product>("STP_API_SelectProducts", prm, commandType: CommandType.StoredProcedure);
        // The query result is materialized first so each row object is mutated once before the
        // final list is built.
        return q.ToList().Select(s =>
        {
            // Percentages are scaled up after reading, e.g. a stored TaxPer of 0.09 is returned as
            // 9 and a DiscontPer of 0.25 as 25. Callers of this method therefore see whole-number
            // percents.
            s.TaxPer *= 100 ;
            s.DiscontPer *= 100;
            return s;
        }).ToList();
    }
    /// <summary>
    /// Same parameters as STP_API_SelectProducts, but rows are returned exactly as read, with
    /// TaxPer and DiscontPer left unscaled.
    /// </summary>
    public async Task<List<Product>> STP_API_WP_SelectProducts(CredentialModel credential, int minProductId, int pageCount)
    {
        DynamicParameters prm = new DynamicParameters();

        prm = credential.AddToParameters(prm);
        prm.Add("MinProductId", minProductId);
        prm.Add("PageCount", pageCount);

        var q = await Context.Connection.Value.QueryAsync<Product>("STP_API_WP_SelectProducts", prm, commandType: CommandType.StoredProcedure);
        return q.ToList();
    }
    public async Task<List<ProductVariation>> STP_API_SelectProductsRemain(CredentialModel credential, int wareHouseId)
    {
        DynamicParameters prm = new DynamicParameters();

        prm = credential.AddToParameters(prm);
        prm.Add("WareHouseId", wareHouseId);

        var q = await Context.Connection.Value.QueryAsync<ProductVariation>("STP_API_SelectProductsRemain", prm, commandType: CommandType.StoredProcedure);
        return q.ToList();
    }
    public async Task<List<ProductType>> STP_API_SelectProductTypes(CredentialModel credential)
    {
        DynamicParameters prm = new DynamicParameters();

        prm = credential.AddToParameters(prm);

        var q = await Context.Connection.Value.QueryAsync<ProductType>("STP_API_SelectProductTypes", prm, commandType: CommandType.StoredProcedure);
        return q.ToList();
    }
    public async Task<List<ProductWarehouseRemain>> STP_API_SelectWarehouseRemains(CredentialModel credential)
    {
        DynamicParameters prm = new DynamicParameters();

        prm = credential.AddToParameters(prm);

        var q = await Context.Connection.Value.QueryAsync<ProductWarehouseRemain>("STP_API_SelectWarehouseRemains", prm, commandType: CommandType.StoredProcedure);
        return q.ToList();
    }
    public async Task<List<Warehouse>> STP_API_SelectWarehouses(CredentialModel credential)
    {
        DynamicParameters prm = new DynamicParameters();

        prm = credential.AddToParameters(prm);

        var q = await Context.Connection.Value.QueryAsync<Warehouse>("STP_API_SelectWarehouses", prm, commandType: CommandType.StoredProcedure);
        return q.ToList();
    }
    /// <summary>
    /// Dapper maps the first column of each row to int, giving a flat id list; which of the
    /// supplied ids come back is decided by the procedure.
    /// </summary>
    public async Task<List<int>> STP_API_WP_SelectProductsForRemove(CredentialModel credential, int[] productIds)
    {
        DynamicParameters prm = new DynamicParameters();

        prm = credential.AddToParameters(prm);
        prm.Add("@ProductIds", productIds.Select(s => new Ids() { Id = s }).ToList().ConvertToTable().AsTableValuedParameter("Ids"));

        var q = await Context.Connection.Value.QueryAsync<int>("STP_API_WP_SelectProductsForRemove", prm, commandType: CommandType.StoredProcedure);
        return q.ToList();
    }
    /// <summary>
    /// Combines a warehouse filter with the same MinProductId/PageCount paging used by the product
    /// selects.
    /// </summary>
    public async Task<List<ProductVariation>> STP_API_WP_SelectProductsRemain(CredentialModel credential, int wareHouseId, int minProductId, int pageCount)
    {
        DynamicParameters prm = new DynamicParameters();

        prm = credential.AddToParameters(prm);
        prm.Add("WareHouseId", wareHouseId);
        prm.Add("MinProductId", minProductId);
        prm.Add("PageCount", pageCount);

        var q = await Context.Connection.Value.QueryAsync<ProductVariation>("STP_API_WP_SelectProductsRemain", prm, commandType: CommandType.StoredProcedure);
        return q.ToList();
    }
    /// <summary>
    /// Sends every Product field as a parameter of the same name, except Id, which goes as "ID".
    /// Nothing is read back, and the affected-row count from ExecuteAsync is discarded. A new field
    /// on Product must be added here and in the procedure to be saved.
    /// </summary>
    public async Task STP_API_UpdateProduct(CredentialModel credential, Product product)
    {
        DynamicParameters prm = new DynamicParameters();

        prm = credential.AddToParameters(prm);
        prm.Add("ID", product.Id);
        prm.Add("Title", product.Title);
        prm.Add("Code", product.Code);
        prm.Add("BarCode", product.BarCode);
        prm.Add("Type", product.Type);
        prm.Add("FstUnit", product.FstUnit);
        prm.Add("SecUnit", product.SecUnit);
        prm.Add("UnitRate", product.UnitRate);
        prm.Add("SalePrice1", product.SalePrice1);
        prm.Add("SalePrice2", product.SalePrice2);
        prm.Add("SalePrice3", product.SalePrice3);
        prm.Add("SalePrice4", product.SalePrice4);
        prm.Add("SalePrice5", product.SalePrice5);
        prm.Add("VisitorPer", product.VisitorPer);
        prm.Add("Comment", product.Comment);
        // DiscontPer is sent exactly as held on the object, with no division, so a product read
        // through STP_API_SelectProducts carries the ×100 value here.
        prm.Add("DiscontPer", product.DiscontPer);
        prm.Add("UserPrice", product.UserPrice);
        prm.Add("GroupId1", product.GroupId1);
        prm.Add("GroupId2", product.GroupId2);
        prm.Add("GroupId3", product.GroupId3);
        prm.Add("GroupId4", product.GroupId4);
        prm.Add("ThirdUnit", product.ThirdUnit);
        prm.Add("ThirdUnitRate", product.ThirdUnitRate);
        // TaxPer is likewise sent unchanged; the same scale caveat as DiscontPer applies.
        prm.Add("TaxPer", product.TaxPer);
        prm.Add("DefaultWareHouse", product.DefaultWareHouse);
        prm.Add("OrderPoint", product.OrderPoint);
        prm.Add("SerialNo", product.SerialNo);
        prm.Add("Weight", product.Weight);
        prm.Add("Term", product.Term);
        prm.Add("NonOrderPoint", product.NonOrderPoint);
        // Null property values, such as absent images, are sent by Dapper as database NULL.
        prm.Add("Image1", product.Image1);
        prm.Add("Image2", product.Image2);
        prm.Add("Count", product.Count);

        await Context.Connection.Value.ExecuteAsync("STP_API_UpdateProduct", prm, commandType: CommandType.StoredProcedure);
    }
    /// <summary>
    /// Looks a group up by ID together with Number, so the same ID can resolve to different groups
    /// depending on Number. No match gives the type's default, as in STP_API_GetProduct.
    /// </summary>
    public async Task<ProductGroup> STP_API_GetProductGroup(CredentialModel credential, int id, int number)
    {
        DynamicParameters prm = new DynamicParameters();

        prm = credential.AddToParameters(prm);
        prm.Add("ID", id);
        prm.Add("Number", number);

        var q = await Context.Connection.Value.QueryAsync<ProductGroup>("STP_API_GetProductGroup", prm, commandType: CommandType.StoredProcedure);
        return q.FirstOrDefault();
    }

    #endregion

}
