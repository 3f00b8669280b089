/*
 * Sends webhook notifications. Each Send method reads a per-credential setting that holds a JSON
 * array of hook consumers, then posts the payload to each consumer's URL in turn, awaiting each
 * request before starting the next. The five typed methods differ only in their fixed setting key,
 * while SendGenericHook takes the key from its caller. A null context, a missing or empty setting,
 * or a JSON null value ends the call without sending anything.
 */
using System.Threading.Tasks;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using SyleFen.Application.Interfaces;
using SyleFen.DataLayer.Models;
using SyleFen.WebApi.Model.SbModels;
using RestSharp;

namespace SyleFen.WebApi.Extension;

public class SpProducer
{
    /// <summary>
    /// With a null context there is no repository to read from, so the call returns at once.
    /// </summary>
    public static async ValueTask SendUpdateQuantityHook(CancellationToken token,IAppContext? ctx,(CredentialModel credential, SbUpdateQuantityModel data) values)
    {
        if (ctx == null)
        {
            return;
        }
       // The setting holds the consumer list for this event, for example two entries, each with a
       // Url and a Token, which lead to two POSTs.
       var setting=await ctx.Uow.Setting.Value.STP_API_GetSetting(values.credential, "UpdateQuantity_Hook_List");
       if (setting == null || setting.Value.IsNullOrEmpty())
       {
            return;
        }
        // Malformed JSON throws out of this call, while the literal null deserializes to null and
        // is handled below.
        var list = JsonConvert.DeserializeObject<SbHookConsumer[]>(setting.Value);
        if (list==null)
        {
            return;
        }
        foreach (var item in list)
        {
            // Consumers are posted to one after another, so a slow consumer delays all later ones
            // by up to the 100-second timeout.
            await sendPostRequest(ctx, item.Url,item.Token, values.data, token);
        }
    }
    public static async ValueTask SendUpdatePersonHook(CancellationToken token,IAppContext? ctx,(CredentialModel credential, SbUpdatePersonModel data) values)
    {
        if (ctx == null)
        {
            return;
        }
       // Same flow as SendUpdateQuantityHook, driven by its own setting key.
       var setting=await ctx.Uow.Setting.Value.STP_API_GetSetting(values.credential, "UpdatePerson_Hook_List");
        if (setting == null || setting.Value.IsNullOrEmpty())
        {
            return;
        }
        var list = JsonConvert.DeserializeObject<SbHookConsumer[]>(setting.Value);
        if (list==null)
        {
            return;
        }
        foreach (var item in list)
        {
            await sendPostRequest(ctx, item.Url,item.Token, values.data, token);
        }
    }
    public static async ValueTask SendUpdateProductHook(CancellationToken token,IAppContext? ctx,(CredentialModel credential, SbUpdateProductModel data) values)
    {
        if (ctx == null)
        {
            return;
        }
       var setting=await ctx.Uow.Setting.Value.STP_API_GetSetting(values.credential, "UpdateProduct_Hook_List");
        if (setting == null || setting.Value.IsNullOrEmpty())
        {
            return;
        }
        var list = JsonConvert.DeserializeObject<SbHookConsumer[]>(setting.Value);
        if (list==null)
        {
            return;
        }
        foreach (var item in list)
        {
            await sendPostRequest(ctx, item.Url,item.Token, values.data, token);
        }
    }
    public static async ValueTask SendDeleteProductHook(CancellationToken token,IAppContext? ctx,(CredentialModel credential, SbDeleteProductModel data) values)
    {
        if (ctx == null)
        {
            return;
        }
       var setting=await ctx.Uow.Setting.Value.STP_API_GetSetting(values.credential, "DeleteProduct_Hook_List");
        if (setting == null || setting.Value.IsNullOrEmpty())
        {
            return;
        }
        var list = JsonConvert.DeserializeObject<SbHookConsumer[]>(setting.Value);
        if (list==null)
        {
            return;
        }
        foreach (var item in list)
        {
            await sendPostRequest(ctx, item.Url,item.Token, values.data, token);
        }
    }
    public static async ValueTask SendDeletePersonHook(CancellationToken token,IAppContext? ctx,(CredentialModel credential, SbDeletePersonModel data) values)
    {
        if (ctx == null)
        {
            return;
        }
       var setting=await ctx.Uow.Setting.Value.STP_API_GetSetting(values.credential, "DeletePerson_Hook_List");
        if (setting == null || setting.Value.IsNullOrEmpty())
        {
            return;
        }
        var list = JsonConvert.DeserializeObject<SbHookConsumer[]>(setting.Value);
        if (list==null)
        {
            return;
        }
        foreach (var item in list)
        {
            await sendPostRequest(ctx, item.Url,item.Token, values.data, token);
        }
    }
    /// <summary>
    /// The caller supplies both the setting key and the payload, and T is serialized as the JSON
    /// body.
    /// </summary>
    public static async ValueTask SendGenericHook<T>(CancellationToken token,IAppContext? ctx,(CredentialModel credential,string key, T data) values)
    {
        if (ctx == null)
        {
            return;
        }
        var setting=await ctx.Uow.Setting.Value.STP_API_GetSetting(values.credential, values.key);
        if (setting == null || setting.Value.IsNullOrEmpty())
        {
            return;
        }
        var list = JsonConvert.DeserializeObject<SbHookConsumer[]>(setting.Value);
        if (list==null)
        {
            return;
        }
        foreach (var item in list)
        {
            await sendPostRequest(ctx, item.Url,item.Token, values.data, token);   
        }
    }
    public static async Task sendPostRequest( IAppContext ctx,string url, string token , object body, CancellationToken cancellationToken)
    {
        // A new client is created for every request and disposed when the method returns.
        using var client = new RestClient(new RestClientOptions
        {
            Timeout = TimeSpan.FromSeconds(100),
        });
        var request = new RestRequest(url, Method.Post);
        request.AddHeader("Content-Type", "application/json");
        // A token such as "X-Api-Key:abc" adds the header X-Api-Key with value abc. A null token
        // or one with no colon adds no header.
        if (token?.Contains(':') == true)
        {
            request.AddHeader(token.Split(":")[0], token.Split(":")[1]);
        }
        request.AddBody(body, ContentType.Json);
        var result = await client.ExecuteAsync(request, cancellationToken);
        // IsSuccessful needs a completed response with a 2xx status.
        if (result.IsSuccessful)
        {
            return;
        }   
        // An unsuccessful response is logged with its exception text, and the method then returns
        // normally.
        ctx.Logger.Log("sendPostRequest erorr",  result.ErrorException.ToString());
    }
}
