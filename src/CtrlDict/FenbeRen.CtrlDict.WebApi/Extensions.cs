/*
 * Extension methods that plug this module into a host: one registers its startup hook and
 * controllers with MVC, and the other serves its embedded static front-end files.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using FenbeRen.CtrlDict.WebApi.Auths.Ctrls;
using FenbeRen.CtrlDict.WebApi.Controllers;
using FenbeRen.One.WebApi.Utils;
using FenbeRen.Zero.Core;

namespace FenbeRen.CtrlDict.WebApi;

public static class WebApiExtensions
{
    public static IMvcBuilder AddCtrlDictWebApi(this IMvcBuilder mvcBuilder)
    {

        // 必要的服务
        mvcBuilder.Services.AddHostPreRun<CtrlsAuthHostPreRun>();

        // 添加Application Part
        mvcBuilder.AddApplicationPart(typeof(CtrlCountersController).Assembly);

        return mvcBuilder;
    }

    public static IApplicationBuilder UseCtrlDictMfeStatics(this IApplicationBuilder appBuilder)
    {
        // Files are read from the controllers' assembly resources under the StaticFiles prefix and
        // served at the given request path.
        appBuilder.ServeStaticFilesFromAssembly(requestPath: "/mfe.fenberen.ctrldict",
            assemblyForResource: typeof(CtrlCountersController).Assembly,
            resourceNamespacePrefix: "StaticFiles");

        return appBuilder;
    }
}
