// Stand-in for the maker's FenbeRen.One.WebApi.Utils (not served by any registry): the signed-in user and embedded static files.
using System.Reflection;
using System.Security.Claims;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.FileProviders;

namespace FenbeRen.One.WebApi.Utils;

public static class WebApiUtils
{
    public static string GetStdUserName(this HttpContext httpContext) => httpContext.User.FindFirstValue(ClaimTypes.Name);

    public static IApplicationBuilder ServeStaticFilesFromAssembly(this IApplicationBuilder appBuilder, string requestPath, Assembly assemblyForResource, string resourceNamespacePrefix) =>
        appBuilder.UseStaticFiles(new StaticFileOptions
        {
            RequestPath = requestPath,
            FileProvider = new EmbeddedFileProvider(assemblyForResource, $"{assemblyForResource.GetName().Name}.{resourceNamespacePrefix}"),
        });
}
