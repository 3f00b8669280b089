/*
 * Gathers the per-request dependencies (unit of work, bound settings, background task queue,
 * mapper and session user) into one object, then builds the document, invoice, person, auth and
 * logger services and hands each a reference to this same context so they can reach those
 * dependencies and one another. Program registers it as scoped, so one instance and its services
 * serve a single request or scope.
 */
using System;
using AutoMapper;
using Microsoft.Extensions.Options;
using SyleFen.Application.Interfaces;
using SyleFen.Application.Services;
using SyleFen.DataLayer.Context;

namespace SyleFen.WebApi.Extension
{
    public class AppContext : IAppContext, IDisposable
    {
        public AppContext(
            IUnitOfWork unitOfWork,
            IBackgroundTaskQueue taskQueue,
            IOptions<AppSetting> appSetting,
            ISessionUser sessionUser,
            IMapper mapper)
        {
            Uow = unitOfWork;
            AppSetting = appSetting.Value;
            TaskQueue = taskQueue;
            Mapper = mapper;
            SessionUser = sessionUser;
            // The services are created only after the dependency properties above are assigned, so
            // AddContext receives a context whose dependencies are already set.
            DocumentService = new DocumentService().AddContext(this);
            InvoiceService = new InvoiceService().AddContext(this);
            PersonService = new PersonService().AddContext(this);
            Logger = new AppLogger().AddContext(this);
            AuthService = new AuthService().AddContext(this);
        }

        public IUnitOfWork Uow { get; }
        public AppSetting AppSetting { get; }
        public IBackgroundTaskQueue TaskQueue { get; }
        public IMapper Mapper { get; }
        public ISessionUser SessionUser { get; }
        public IDocumentService DocumentService { get; }
        public IInvoiceService InvoiceService { get; }
        public IPersonService PersonService { get; }
        public IAuthService AuthService { get; }
        public IAppLogger Logger { get; }

        /// <summary>
        /// Has no body, so the using block in Program releases nothing here; the injected
        /// dependencies stay with the container that supplied them.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
