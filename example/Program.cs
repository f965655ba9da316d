// Example host: does the host's part for the ctrl dictionary module (database, services, sign-in stand-in, policies).
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Builder;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using FenbeRen.CtrlDict.Core;
using FenbeRen.CtrlDict.WebApi;
using FenbeRen.One.FuncResources;
using FenbeRen.Stubs;
using FenbeRen.Zero.Core;

var builder = WebApplication.CreateBuilder(args);
var services = builder.Services;
services.AddControllers().AddCtrlDictWebApi();
// Falls back to a local SQLite file when the "CtrlDict" connection string is not configured; the
// tests set it to a new temporary file for each host.
services.AddDbContext<CtrlDictDbContext>(o => o.UseSqlite(builder.Configuration.GetConnectionString("CtrlDict") ?? "Data Source=ctrldict.db"));
// Scoped like the DbContext, so within one request the executor's SaveChangesAsync runs on the
// same context that loaded and changed the entities.
services.AddScoped<ITransactionalExecutor, EfTransactionalExecutor<CtrlDictDbContext>>();
services.AddScoped<ICtrlFlagRepo, CtrlFlagRepo>().AddScoped<ICtrlFlagBiz, CtrlFlagBiz>();
services.AddScoped<ICtrlRegisterRepo, CtrlRegisterRepo>().AddScoped<ICtrlRegisterBiz, CtrlRegisterBiz>();
services.AddScoped<ICtrlCounterRepo, CtrlCounterRepo>().AddScoped<ICtrlCounterBiz, CtrlCounterBiz>();
services.AddSingleton<InMemoryFuncResourceStore>();
// Both interfaces resolve to the one singleton store, so a resource added through IFuncResourceBiz
// is found through IFuncResourceRepo.
services.AddSingleton<IFuncResourceRepo>(sp => sp.GetRequiredService<InMemoryFuncResourceStore>());
services.AddSingleton<IFuncResourceBiz>(sp => sp.GetRequiredService<InMemoryFuncResourceStore>());
services.AddAuthentication(HeaderAuthHandler.SchemeName).AddScheme<AuthenticationSchemeOptions, HeaderAuthHandler>(HeaderAuthHandler.SchemeName, null);
services.AddAuthorization(o =>
{
    foreach (var name in new[] { "ctrls/ctrl:PAGE", "ctrls/ctrl:READ", "ctrls/ctrl:EDIT" })
    {
        // A policy such as "FuncRes: ctrls/ctrl:EDIT" passes only for a user holding a FuncRes
        // claim equal to "ctrls/ctrl:EDIT". HeaderAuthHandler adds one such claim per
        // comma-separated X-FuncRes entry.
        o.AddPolicy($"FuncRes: {name}", p => p.RequireClaim("FuncRes", name));
    }
});

var app = builder.Build();
using (var scope = app.Services.CreateScope())
{
    var db = scope.ServiceProvider.GetRequiredService<CtrlDictDbContext>();
    // EnsureCreated returns true only when it created the database, so seeding happens once; each
    // type gets one site.* code and one order.* code.
    if (db.Database.EnsureCreated())
    {
        db.AddRange(new CtrlFlag { Code = "site.open", Value = true }, new CtrlFlag { Code = "order.open", Value = false },
            new CtrlRegister { Code = "site.title", Value = "分贝人" }, new CtrlRegister { Code = "order.prefix", Value = "NO" },
            new CtrlCounter { Code = "site.visits", Current = 0 }, new CtrlCounter { Code = "order.no", Current = 1000 });
        db.SaveChanges();
    }
}
app.UseCtrlDictMfeStatics();
app.UseAuthentication();
// Runs after authentication so that the policies see the claims HeaderAuthHandler set.
app.UseAuthorization();
app.MapControllers();
app.Run();
