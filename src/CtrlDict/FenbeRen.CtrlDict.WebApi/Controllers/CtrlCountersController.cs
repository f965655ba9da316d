/*
 * Exposes HTTP endpoints for counter control entries: paged listing, lookup by code, and editing.
 * Reads go straight to the repo, while edits go through the biz service wrapped by the executor,
 * whose result is either an edited event or a domain error. Listing needs the PAGE policy; both
 * lookup and edit need EDIT.
 */
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using FenbeRen.CtrlDict.Core;
using FenbeRen.One.WebApi.Utils;
using FenbeRen.Zero;
using FenbeRen.Zero.Core;
using FenbeRen.Zero.Shared;

namespace FenbeRen.CtrlDict.WebApi.Controllers;


[Area("ctrls")]
[Route("api/[area]/[controller]/[action]")]
[Authorize]
public class CtrlCountersController : ControllerBase
{
    private readonly ITransactionalExecutor _executor;
    private readonly ICtrlCounterRepo _repo;
    private readonly ICtrlCounterBiz _biz;
    private readonly ILogger<CtrlCountersController> _logger;

    public CtrlCountersController(ITransactionalExecutor executor, ICtrlCounterRepo repo, ICtrlCounterBiz biz, ILogger<CtrlCountersController> logger)
    {
        _executor = executor;
        _repo = repo;
        _biz = biz;
        _logger = logger;
    }

    [HttpGet]
    [Authorize(Policy = "FuncRes: ctrls/ctrl:PAGE")]
    public async Task<PagedResp<CtrlCounter>> Pages(int current, int pageSize, int id, string code)
    {
        // Clamps the page number to at least 1 and the size to 1..100, so current=0, pageSize=500
        // becomes page 1 with 100 rows.
        ControllerUtils.NormalizePaginationArgs(ref current, ref pageSize);

        var result = await _repo.PaginateAsync(current, pageSize, q =>
        {
            // An id of 0 means no id filter; code is a substring match, and ordering by Id keeps
            // page boundaries stable.
            if (id != default)
            {
                q = q.Where(i => i.Id == id);
            }
            if (!string.IsNullOrEmpty(code))
            {
                q = q.Where(i => i.Code.Contains(code));
            }
            q = q.OrderBy(i => i.Id);
            return q;
        });

        var resp = result.ToPagedResp();
        return resp;
    }

    [HttpGet]
    [Authorize(Policy = "FuncRes: ctrls/ctrl:EDIT")]
    public async Task<Resp<CtrlCounter>> Details(string code)
    {
        var item = await _repo.FindByCodeAsync(code);
        if (item is null)
        {
            // A missing code yields an error response carrying code "404", returned through
            // ErrorInfo's conversion to Resp.
            var errInfo = ErrorInfo.MakeNew(code: "404", message: $"找不到指定的寄存器(code={code})");
            return errInfo;
        }
        else
        {
            return item.ToSuccessfulResp();
        }
    }

    [HttpPost]
    [Authorize(Policy = "FuncRes: ctrls/ctrl:EDIT")]
    public async Task<Resp<Evt_CtrlCounter_Edited>> Edit([FromBody] InputEditCtrlCounter input)
    {
        var userName = HttpContext.GetStdUserName();

        var r = await _executor.ExecuteAsync<Evt_CtrlCounter_Edited, FenbeRen.Zero.Core.IDomainErr>(async () =>
        {
            return await _biz.EditAsync(input);
        });

        // Only a successful edit is logged, at warning level, with the counter's old value and its
        // Current value after the edit.
        if (r.IsOk)
        {
            var e = r.ResultValue;
            _logger.LogWarning("用户({userName})编辑了控制标志(Ctrl={ctrl}, Code={code}): {oldValue}->{newValue}", userName, nameof(CtrlCounter), input.Code, e.OldValue, e.Ctrl.Current);
        }

        return r.ToResp();
    }
}
