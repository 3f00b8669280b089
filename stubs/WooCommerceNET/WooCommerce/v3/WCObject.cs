// Part of the stand-in for the WooCommerceNET package (NuGet does not serve it here), written from its callers.
namespace WooCommerceNET.WooCommerce.v3;

/// <summary>
/// The WooCommerce v3 resources used by the shop sync.
/// </summary>
public class WCObject(RestAPI api)
{
    public WCItem<Customer> Customer { get; } = new(api, "customers");
    public ProductItem Product { get; } = new(api);
    public WCItem<ProductCategory> Category { get; } = new(api, "products/categories");
    public WCItem<Order> Order { get; } = new(api, "orders");
    public AttributeItem Attribute { get; } = new(api);
}

/// <summary>
/// A top-level resource: GetAll passes parms (filters, page, per_page) as the query string.
/// </summary>
public class WCItem<T>(RestAPI api, string resource)
{
    public Task<T> Get(ulong id) => api.SendAsync<T>(HttpMethod.Get, resource + "/" + id);

    public Task<List<T>> GetAll(Dictionary<string, string>? parms = null) =>
        api.SendAsync<List<T>>(HttpMethod.Get, resource, null, parms);

    public Task<T> Add(T item) => api.SendAsync<T>(HttpMethod.Post, resource, item);

    public Task<T> Update(ulong id, T item) => api.SendAsync<T>(HttpMethod.Put, resource + "/" + id, item);
}

/// <summary>
/// A resource under a parent item, e.g. products/{parentId}/variations.
/// </summary>
public class WCSubItem<T>(RestAPI api, string parent, string resource)
{
    public Task<List<T>> GetAll(ulong? parentId, Dictionary<string, string>? parms = null) =>
        api.SendAsync<List<T>>(HttpMethod.Get, Path(parentId.Value), null, parms);

    public Task<T> Add(T item, ulong parentId) => api.SendAsync<T>(HttpMethod.Post, Path(parentId), item);

    public Task<T> Update(ulong id, T item, ulong parentId) =>
        api.SendAsync<T>(HttpMethod.Put, Path(parentId) + "/" + id, item);

    private string Path(ulong parentId) => parent + "/" + parentId + "/" + resource;
}

public class ProductItem(RestAPI api) : WCItem<Product>(api, "products")
{
    public WCSubItem<Variation> Variations { get; } = new(api, "products", "variations");
}

public class AttributeItem(RestAPI api) : WCItem<ProductAttribute>(api, "products/attributes")
{
    public WCSubItem<ProductAttributeTerm> Terms { get; } = new(api, "products/attributes", "terms");
}
