using SyleFen.DataLayer.DbTypes;
using SyleFen.DataLayer.Models;

namespace SyleFen.DataLayer.Repositories;
public interface IProductRepository : IGenericRepository{
    /// <summary>
    /// ابزار گرفتن محصولات فعال
    /// </summary>
    /// <param name="credential">اطلاعات نویسه گردان مربوط به کاربر متصل شونده</param>
    /// <param name="wareHouseId">کد انبار</param>
    /// <param name="productIds">لیست محصولاتی که بایدباقیمانده هر کدام محاسبه شود</param>
    Task<List<ProductVariation>> STP_API_GetAvailableProducts(CredentialModel credential, int wareHouseId, List<ProductVariationType> productIds);

    /// <summary>
    /// نمایش اطلاعات یک محصول به تفکیک کد محصول
    /// </summary>
    /// <param name="credential">اطلاعات نویسه گردان مربوط به کاربر متصل شونده</param>
    /// <param name="id">کد محصول یا گروه محصول</param>
    Task<Product> STP_API_GetProduct(CredentialModel credential, int id);

    /// <summary>
    /// ابزار گرفتن عکس محصولات به تفکیک کد محصول
    /// </summary>
    /// <param name="credential">اطلاعات نویسه گردان مربوط به کاربر متصل شونده</param>
    /// <param name="productIds">کد محصولاتی که عکس آنها درخواست می‌شود</param>
    Task<List<ProductImage>> STP_API_GetProductImages(CredentialModel credential, int[] productIds);

    /// <summary>
    /// ابزار گرفتن موجودی یک محصول در انبار  به تفکیک کد محصول و کد انبار
    /// </summary>
    /// <param name="credential">اطلاعات نویسه گردان مربوط به کاربر متصل شونده</param>
    /// <param name="productId">کد محصول</param>
    /// <param name="wareHouseId">کد انبار</param>
    Task<double> STP_API_GetProductRemain(CredentialModel credential, int productId, int wareHouseId);

    /// <summary>
    /// نمایش بار کد محصولات سیستم 
    /// </summary>
    /// <param name="credential">اطلاعات نویسه گردان مربوط به کاربر متصل شونده</param>
    Task<List<ProductBarcode>> STP_API_SelectProductBarcodes(CredentialModel credential);

    /// <summary>
    /// نمایش سایز محصولات سیستم
    /// </summary>
    /// <param name="credential">اطلاعات نویسه گردان مربوط به کاربر متصل شونده</param>
    Task<List<Size>> STP_API_SelectSizes(CredentialModel credential);

    /// <summary>
    /// نمایش تمامی رنگ های موجود
    /// </summary>
    /// <param name="credential">اطلاعات نویسه گردان مربوط به کاربر متصل شونده</param>
    Task<List<Color>> STP_API_SelectColors(CredentialModel credential);

    /// <summary>
    /// نمایش رنگ محصولات سیستم
    /// </summary>
    /// <param name="credential">اطلاعات نویسه گردان مربوط به کاربر متصل شونده</param>
    Task<List<ProductColor>> STP_API_SelectProductColors(CredentialModel credential);

    /// <summary>
    /// نمایش سایز محصولات سیستم
    /// </summary>
    /// <param name="credential">اطلاعات نویسه گردان مربوط به کاربر متصل شونده</param>
    Task<List<ProductSize>> STP_API_SelectProductSizes(CredentialModel credential);

    /// <summary>
    /// ابزار گرفتن محصولات همگام سازی شده در وبسایت
    /// </summary>
    /// <param name="credential">اطلاعات نویسه گردان مربوط به کاربر متصل شونده</param>
    /// <param name="wareHouseId">کد انبار</param>
    /// <param name="minProductId">حداقل کد محصول</param>
    /// <param name="pageCount">تعداد سطر ارسالی</param>
    Task<List<ProductVariation>> STP_API_WP_SelectProductsRemain(CredentialModel credential, int wareHouseId, int minProductId, int pageCount);

    /// <summary>
    /// نمایش گروه های محصول
    /// </summary>
    /// <param name="credential">اطلاعات نویسه گردان مربوط به کاربر متصل شونده</param>
    Task<List<ProductGroup>> STP_API_SelectProductGroups(CredentialModel credential);

    /// <summary>
    /// نمایش کد محصولاتی که عکس دارند
    /// </summary>
    /// <param name="credential">اطلاعات نویسه گردان مربوط به کاربر متصل شونده</param>
    Task<List<ProductImageStatus>> STP_API_SelectProductHaveImage(CredentialModel credential);

    /// <summary>
    /// ابزار گرفتن موجودی محصولات انبار به تفکیک کد محصول و تنوع و انبار
    /// </summary>
    /// <param name="credential">اطلاعات نویسه گردان مربوط به کاربر متصل شونده</param>
    Task<List<ProductRemainVariation>> STP_API_SelectProductRemainVariations(CredentialModel credential);

    /// <summary>
    /// ابزار گرفتن محصولات همگام سازی شده
    /// </summary>
    /// <param name="credential">اطلاعات نویسه گردان مربوط به کاربر متصل شونده</param>
    /// <param name="minProductId">حداقل کد محصول</param>
    /// <param name="pageCount">تعداد سطر ارسالی</param> 
    Task<List<Product>> STP_API_SelectProducts(CredentialModel credential, int minProductId, int pageCount);

    /// <summary>
    /// ابزار گرفتن محصولات همگام سازی شده در وبسایت
    /// </summary>
    /// <param name="credential">اطلاعات نویسه گردان مربوط به کاربر متصل شونده</param>
    /// <param name="minProductId">حداقل کد محصول</param>
    /// <param name="pageCount">تعداد سطر ارسالی</param>
    Task<List<Product>> STP_API_WP_SelectProducts(CredentialModel credential, int minProductId, int pageCount);

    /// <summary>
    /// نمایش گروه های محصول انبار
    /// </summary>
    /// <param name="credential">اطلاعات نویسه گردان مربوط به کاربر متصل شونده</param>
    /// <param name="wareHouseId">کد انبار</param>
    Task<List<ProductVariation>> STP_API_SelectProductsRemain(CredentialModel credential, int wareHouseId);

    /// <summary>
    /// نمایش انواع محصول
    /// </summary>
    /// <param name="credential">اطلاعات نویسه گردان مربوط به کاربر متصل شونده</param>
    Task<List<ProductType>> STP_API_SelectProductTypes(CredentialModel credential);

    /// <summary>
    /// نمایش موجودی محصولات به تفکیک انبار
    /// </summary>
    /// <param name="credential">اطلاعات نویسه گردان مربوط به کاربر متصل شونده</param>
    Task<List<ProductWarehouseRemain>> STP_API_SelectWarehouseRemains(CredentialModel credential);

    /// <summary>
    /// نمایش لیست انبار ها
    /// </summary>
    /// <param name="credential">اطلاعات نویسه گردان مربوط به کاربر متصل شونده</param>
    Task<List<Warehouse>> STP_API_SelectWarehouses(CredentialModel credential);

    /// <summary>
    /// rsp_PC_ZSService_ProductUpdate ابزار خواندن همگام سازی محصولات
    /// </summary>
    /// <param name="credential">اطلاعات نویسه گردان مربوط به کاربر متصل شونده</param>
    /// <param name="product">اطلاعات محصول</param>
    Task STP_API_UpdateProduct(CredentialModel credential, Product product);

    /// <summary>
    /// ابزار گرفتن محصولاتی که باید حذف شوند در وبسایت
    /// </summary>
    /// <param name="credential">اطلاعات نویسه گردان مربوط به کاربر متصل شونده</param>
    /// <param name="productIds">کد محصولاتی که باید بررسی شوند</param>
    Task<List<int>> STP_API_WP_SelectProductsForRemove(CredentialModel credential, int[] productIds);

    /// <summary>
    /// نمایش اطلاعات یک گروه محصول
    /// </summary>
    /// <param name="credential">اطلاعات نویسه گردان مربوط به کاربر متصل شونده</param>
    /// <param name="id">کد گروه محصول</param>
    /// <param name="number">شماره</param>
    Task<ProductGroup> STP_API_GetProductGroup(CredentialModel credential, int id, int number);
}
