// Stand-in for the maker's FenbeRen.Zero.Core (not served by any registry): only the members that the ctrl dictionary calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Hosting;
using Microsoft.FSharp.Core;

namespace FenbeRen.Zero.Core;

public interface IDomainErr
{
    string Code { get; }
    string Message { get; }
}

public record PagedResult<T>(IList<T> Items, int Total, int Current, int PageSize);

public interface ITransactionalExecutor
{
    Task<FSharpResult<T, TErr>> ExecuteAsync<T, TErr>(Func<Task<FSharpResult<T, TErr>>> func);
}

public class EfTransactionalExecutor<TDbContext> : ITransactionalExecutor where TDbContext : DbContext
{
    private readonly TDbContext _db;

    public EfTransactionalExecutor(TDbContext db) => _db = db;

    public async Task<FSharpResult<T, TErr>> ExecuteAsync<T, TErr>(Func<Task<FSharpResult<T, TErr>>> func)
    {
        await using var tx = await _db.Database.BeginTransactionAsync();
        var r = await func();
        if (r.IsOk)
        {
            await _db.SaveChangesAsync();
            await tx.CommitAsync();
        }
        else
        {
            await tx.RollbackAsync();
        }
        return r;
    }
}

public interface IHostPreRun
{
    int Priority { get; }
    Task DoAsync(IServiceProvider sp);
}

public static class HostPreRunExtensions
{
    public static IServiceCollection AddHostPreRun<T>(this IServiceCollection services) where T : class, IHostPreRun
    {
        services.AddScoped<IHostPreRun, T>();
        services.TryAddEnumerable(ServiceDescriptor.Singleton<IHostedService, HostPreRunner>());
        return services;
    }

    private class HostPreRunner : IHostedService
    {
        private readonly IServiceProvider _sp;

        public HostPreRunner(IServiceProvider sp) => _sp = sp;

        public async Task StartAsync(CancellationToken cancellationToken)
        {
            using var scope = _sp.CreateScope();
            foreach (var preRun in scope.ServiceProvider.GetServices<IHostPreRun>().OrderBy(p => p.Priority))
            {
                await preRun.DoAsync(scope.ServiceProvider);
            }
        }

        public Task StopAsync(CancellationToken cancellationToken) => Task.CompletedTask;
    }
}
