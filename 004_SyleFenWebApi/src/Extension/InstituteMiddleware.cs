/*
 * For an authenticated user, points the scoped DatabaseContext at the database of the institute
 * named in the user's system claim and tags it with the user id through SetAppName, then passes
 * the request on. Program adds it after authentication and authorization, so context.User already
 * holds the JWT claims. Because DatabaseContext is scoped, the change lasts only for this request.
 */
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using SyleFen.Application.Interfaces;
using SyleFen.DataLayer.Context;

namespace SyleFen.WebApi.Extension
{
    public class InstituteMiddleware
    {
        private readonly RequestDelegate _next;

        public InstituteMiddleware(RequestDelegate next)
        {
            _next = next;
        }

        public async Task InvokeAsync(HttpContext context)
        {
            var user = context.User;
            var dbContext = context.RequestServices.GetRequiredService<DatabaseContext>();
            var app = context.RequestServices.GetRequiredService<IOptions<AppSetting>>();
            if (user.Identity.IsAuthenticated)
            {
                var instituteKey = user.FindFirst("http://schemas.xmlsoap.org/ws/2005/05/identity/claims/system")
                    ?.Value;
                var userId = user
                    .FindFirst("http://schemas.xmlsoap.org/ws/2005/05/identity/claims/nameidentifier")
                    ?.Value;

                if (!string.IsNullOrEmpty(instituteKey))
                {
                    // An unknown key leaves the connection string built from the "Db" setting in
                    // place; if keys repeat, the first match wins.
                    var institute = app.Value.Institutes
                        .Where(w => w.Key == instituteKey)
                        .FirstOrDefault();

                    if (institute != null) 
                        dbContext.ConnectionString = institute.Db;
                }

                if (!string.IsNullOrEmpty(userId)) 
                    dbContext.SetAppName(userId);
            }

            // Anonymous requests reach this call with the database context left unchanged.
            await _next(context);
        }
    }
}
