/*
 * Builds and starts the web API host. It binds AppSetting to the whole configuration and registers
 * the scoped per-request services: the session user, the app context, a DatabaseContext on the
 * "Db" connection string and the unit of work. It also adds three timed hosted services, a queued
 * one fed by a bounded singleton queue, AutoMapper, localization, controllers with XML formatters,
 * JWT bearer authentication and Swagger. Each request then passes through the exception handler,
 * fa-IR localization, Swagger, HTTPS redirection, authentication, authorization and
 * InstituteMiddleware before reaching the controllers. Before serving, it opens one scope to
 * configure WordpressService from an app context.
 */
using System.Text;
using System.Text.Json.Serialization;
using System;
using Microsoft.AspNetCore.Localization;
using Microsoft.Extensions.Localization;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.IdentityModel.Tokens;
using Microsoft.OpenApi.Models;
using SyleFen.Application.Interfaces;
using SyleFen.Application.MapperProfiles;
using SyleFen.Application.Services;
using SyleFen.DataLayer.Context;
using SyleFen.WebApi.BackgroundTask;
using SyleFen.WebApi.Extension;

namespace SyleFen.WebApi
{
    internal class Program
    {
        private static void Main(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);

            // Add Appsettings
            var db = builder.Configuration.GetConnectionString("Db");
            // Binds from the configuration root, so AppSetting properties, including the
            // Institutes list that InstituteMiddleware searches, match top-level keys.
            builder.Services.Configure<AppSetting>(builder.Configuration);
            builder.Services.AddHttpContextAccessor();
            builder.Services.AddScoped<ISessionUser, SessionUser>();
            builder.Services.AddScoped<IAppContext, Extension.AppContext>();
            // Each scope gets its own DatabaseContext on the shared "Db" connection string.
            // InstituteMiddleware may then repoint that instance for one request; a single shared
            // instance would carry that change into every other request.
            builder.Services.AddScoped(serviceProvider =>
            {
                return new DatabaseContext(db);
            });

            builder.Services.AddScoped<IUnitOfWork, UnitOfWork>();

            // Background services
            builder.Services.AddHostedService<TimedOrderSenderHostedService>();
            builder.Services.AddHostedService<TimedProductQuantityHostedService>();
            builder.Services.AddHostedService<TimedProductPriceHostedService>();

            builder.Services.AddHostedService<QueuedHostedService>();
            builder.Services.AddSingleton<IBackgroundTaskQueue>(_ =>
            {
                // A missing or non-numeric QueueCapacity falls back to 100, while a value of "50"
                // gives the queue a capacity of 50.
                if (!int.TryParse(builder.Configuration["QueueCapacity"], out var queueCapacity))
                    queueCapacity = 100;

                return new DefaultBackgroundTaskQueue(queueCapacity);
            });

            // AutoMapper Config
            builder.Services.AddAutoMapper(typeof(RepositoryProfile));

            // Localization

            builder.Services.AddLocalization(options => options.ResourcesPath = "Resources");
            builder.Services.AddControllers()
                .AddXmlSerializerFormatters()
                .AddDataAnnotationsLocalization()
                .AddViewLocalization();
            builder.Services.AddProblemDetails();

            // Exception Handler
            builder.Services.AddExceptionHandler<AppExceptionHandler>();

            // JWT Auth
            var jwtSecretKey = builder.Configuration["JwtSecretKey"] ?? throw new InvalidOperationException("JwtSecretKey is not set");
            // Unlike JwtSecretKey, which stops startup when it is missing, issuer and audience are
            // not checked here.
            var validIssuer = builder.Configuration["ValidIssuer"];
            var validAudience = builder.Configuration["ValidAudience"];
            builder.Services.AddAuthentication("Bearer")
                .AddJwtBearer(options =>
                {
                    // An accepted token must match the configured issuer and audience, must not be
                    // expired and must be signed with the UTF-8 bytes of JwtSecretKey; its claims
                    // then feed SessionUser and InstituteMiddleware.
                    options.TokenValidationParameters = new TokenValidationParameters
                    {
                        ValidateIssuer = true,
                        ValidateAudience = true,
                        ValidateLifetime = true,
                        ValidateIssuerSigningKey = true,
                        ValidIssuer = validIssuer,
                        ValidAudience = validAudience,
                        IssuerSigningKey = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(jwtSecretKey))
                    };
                });

            // Swagger
            builder.Services.AddEndpointsApiExplorer();
            builder.Services.AddSwaggerGen();
            builder.Services.AddSwaggerGen(c =>
            {
                c.SwaggerDoc("v1", new OpenApiInfo { Title = "SyleFen", Version = "v1" });
                c.AddSecurityDefinition("Bearer", new OpenApiSecurityScheme
                {
                    In = ParameterLocation.Header,
                    Description = "Please insert JWT with Bearer into field",
                    Name = "Authorization",
                    Type = SecuritySchemeType.ApiKey,
                    BearerFormat = "JWT",
                    Scheme = "Bearer"
                });
                // Applies the Bearer scheme to every operation, so Swagger UI sends the entered
                // token in the Authorization header.
                c.AddSecurityRequirement(new OpenApiSecurityRequirement
                {
                    {
                        new OpenApiSecurityScheme
                        {
                            Reference = new OpenApiReference
                            {
                                Type = ReferenceType.SecurityScheme,
                                Id = "Bearer"
                            }
                        },
                        new string[] { }
                    }
                });
            });

            var app = builder.Build();

            // Placed first so that exceptions from later middleware and controllers reach
            // AppExceptionHandler, which works with the problem details service.
            app.UseExceptionHandler();

            // fa-IR is the only supported culture, so every request runs under it whatever culture
            // the client asks for.
            var supportedCultures = new[] { "fa-IR" };
            var localizationOptions = new RequestLocalizationOptions()
                .SetDefaultCulture(supportedCultures[0])
                .AddSupportedCultures(supportedCultures)
                .AddSupportedUICultures(supportedCultures);
            app.UseRequestLocalization(localizationOptions);

            app.UseSwagger();
            app.UseSwaggerUI(c => { c.DocumentTitle = "SyleFen Documentation"; });

            app.UseHttpsRedirection();

            // Authentication and authorization must run before InstituteMiddleware so that
            // context.User already holds the claims it reads.
            app.UseAuthentication();
            app.UseAuthorization();
            app.UseMiddleware<InstituteMiddleware>();

            app.MapControllers();

            // IAppContext and its dependencies are scoped, so they are resolved from a scope
            // created here, and both are disposed once WordpressService.Config returns.
            using (var scope = app.Services.CreateScope())
            {
                using (var appContext = scope.ServiceProvider.GetRequiredService<IAppContext>())
                {
                    WordpressService.Config(appContext);
                }
            }

            // Blocks the main thread until the host shuts down.
            app.Run();
        }
    }
}
