/*
 * Exposes product, barcode, image, warehouse, stock-remain, group and type data under /v1/product,
 * and every action is marked [Authorize]. Each action takes the session user's credential from CTX
 * and forwards it, with any request values, to a method on CTX.Uow.Product.Value. It then wraps
 * the awaited result in 200 OK, or returns 204 for the update. No data shaping happens here, so
 * results go back exactly as returned.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using SyleFen.Application.Interfaces;
using SyleFen.WebApi.Extension;
using SyleFen.WebApi.Model.Product;

namespace SyleFen.WebApi.Controllers;

[ApiController]
[Route("/v1/product")]
public class ProductController : BaseApiController<ProductController>
{
    /// <summary>
    /// The logger and app context are only handed to the base constructor; the actions reach shared
    /// state through CTX.
    /// </summary>
    public ProductController(ILogger<ProductController> logger, IAppContext context) : base(context, logger)
    {
    }

    [HttpGet]
    [Route("")]
    [Authorize]
    public async Task<IActionResult> Get_Products(int minProductId, int pageCount)
    {
        try
        {
            var data = await CTX.Uow.Product.Value.STP_API_SelectProducts(CTX.SessionUser.Credential, minProductId, pageCount);
            return Ok(data);
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }

    [HttpGet]
    [Route("{id}")]
    [Authorize]
    public async Task<IActionResult> Get_Product(int id)
    {
        var data = await CTX.Uow.Product.Value.STP_API_GetProduct(CTX.SessionUser.Credential, id);
        return Ok(data);
    }

    [HttpPost]
    [Route("")]
    [Authorize]
    public async Task<IActionResult> Edit_Product(DataLayer.Models.Product product)
    {
        // Returns 204 with no body once the awaited update completes.
        await CTX.Uow.Product.Value.STP_API_UpdateProduct(CTX.SessionUser.Credential, product);
        return NoContent();
    }

    [HttpGet]
    [Route("barcode")]
    [Authorize]
    public async Task<IActionResult> Get_ProductBarcodes()
    {
        var data = await CTX.Uow.Product.Value.STP_API_SelectProductBarcodes(CTX.SessionUser.Credential);
        return Ok(data);
    }

    [HttpPost]
    [Route("images")]
    [Authorize]
    public async Task<IActionResult> Get_ProductImages(ProductImageModel model)
    {
        var data = await CTX.Uow.Product.Value.STP_API_GetProductImages(CTX.SessionUser.Credential, model.ProductIds);
        return Ok(data);
    }

    [HttpGet]
    [Route("warehouses")]
    [Authorize]
    public async Task<IActionResult> Get_Warehouses()
    {
        var data = await CTX.Uow.Product.Value.STP_API_SelectWarehouses(CTX.SessionUser.Credential);
        return Ok(data);
    }

    [HttpGet]
    [Route("warehouse-remains")]
    [Authorize]
    public async Task<IActionResult> Get_WarehouseRemains()
    {
        var data = await CTX.Uow.Product.Value.STP_API_SelectWarehouseRemains(CTX.SessionUser.Credential);
        return Ok(data);
    }

    [HttpGet]
    [Route("groups")]
    [Authorize]
    public async Task<IActionResult> Get_Groups()
    {
        var data = await CTX.Uow.Product.Value.STP_API_SelectProductGroups(CTX.SessionUser.Credential);
        return Ok(data);
    }

    [HttpGet]
    [Route("types")]
    [Authorize]
    public async Task<IActionResult> Get_Types()
    {
        var data = await CTX.Uow.Product.Value.STP_API_SelectProductTypes(CTX.SessionUser.Credential);
        return Ok(data);
    }

    [HttpGet]
    [Route("product-remain")]
    [Authorize]
    public async Task<IActionResult> Get_ProductRemain(int productId, int wareHouseId)
    {
        var data = await CTX.Uow.Product.Value.STP_API_GetProductRemain(CTX.SessionUser.Credential, productId, wareHouseId);
        return Ok(data);
    }
}
