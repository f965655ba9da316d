/*
 * Seeds the function resources that the controllers' authorization policies name, running as a
 * host pre-run step with priority 2010. DoAsync resolves the repo and biz from the service
 * provider. It skips everything if the EDIT resource already exists, and otherwise adds PAGE, READ
 * and EDIT resources under parent id 1.
 */
using System.Threading.Tasks;
using Itminus.FSharpExtensions;
using Microsoft.Extensions.DependencyInjection;
using FenbeRen.CtrlDict.Core;
using FenbeRen.One.FuncResources;
using FenbeRen.Zero.Core;

namespace FenbeRen.CtrlDict.WebApi.Auths.Ctrls;

public class CtrlsAuthHostPreRun : IHostPreRun
{
    public int Priority => 2010;

    public async Task DoAsync(System.IServiceProvider sp)
    {
        var repo = sp.GetRequiredService<IFuncResourceRepo>();
        var biz = sp.GetRequiredService<IFuncResourceBiz>();


        var inited = await CheckInitedAsync(repo);
        if (inited)
        {
            return;
        }

        await InitAsync(biz);
    }

    private async Task InitAsync(IFuncResourceBiz biz)
    {
        var pageInput = new Input_AddFuncResource()
        {
            UniqueName = "ctrls/ctrl:PAGE",
            ParentId = 1,
            Kind = FuncResourceKind.Func,
            Url = "",
            Description = ""
        };

        var readInput = new Input_AddFuncResource()
        {
            UniqueName = "ctrls/ctrl:READ",
            ParentId = 1,
            Kind = FuncResourceKind.Func,
            Url = "",
            Description = ""
        };

        var editInput = new Input_AddFuncResource()
        {
            UniqueName = "ctrls/ctrl:EDIT",
            ParentId = 1,
            Kind = FuncResourceKind.Func,
            Url = "",
            Description = ""
        };

        // The three additions are chained in query syntax, and the combined result is an empty
        // tuple on success or an error otherwise.
        var r = await (from addFunc_pages in biz.AddFuncResourceAsync(pageInput)
                       from addFunc_read in biz.AddFuncResourceAsync(readInput)
                       from addFunc_edit in biz.AddFuncResourceAsync(editInput)
                       select new System.ValueTuple());
        if (r.IsError)
        {
            // Every error value reaches the default branch and throws, so the exception propagates
            // out of DoAsync.
            switch (r.ErrorValue)
            {
                default:
                    throw new System.Exception($"初始化{nameof(FuncResource)}错误：{r.ErrorValue}");
            }
        }
    }

    private async Task<bool> CheckInitedAsync(IFuncResourceRepo repo)
    {
        // Only the EDIT name is probed; its presence is taken to mean seeding has already run.
        var res = await repo.LoadResourceByUniqueNameAsync("ctrls/ctrl:EDIT");
        return res != null;
    }
}
