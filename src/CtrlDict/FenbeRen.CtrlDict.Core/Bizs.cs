/*
 * Edits one control item, looked up by its code, and reports the value it had before. CtrlBiz<T>
 * loads the item through its repository. If no item has that code, it returns a CtrlNotFoundErr
 * with code "404". Otherwise it runs the edit delegate on the loaded entity and wraps the
 * resulting event in Ok. Each concrete biz's delegate keeps the old value, writes the input's
 * value and returns an event holding the entity and that old value. Nothing is saved here: the
 * change sits on the entity the DbContext tracks until something calls SaveChanges on that
 * context.
 */
using System;
using System.Threading.Tasks;
using Microsoft.FSharp.Core;
using FenbeRen.Zero.Core;

namespace FenbeRen.CtrlDict.Core;

public record CtrlNotFoundErr(string Code, string Message) : IDomainErr;

public interface ICtrlFlagBiz
{
    Task<FSharpResult<Evt_CtrlFlag_Edited, IDomainErr>> EditAsync(InputEditCtrlFlag input);
}

public interface ICtrlRegisterBiz
{
    Task<FSharpResult<Evt_CtrlRegister_Edited, IDomainErr>> EditAsync(InputEditCtrlRegister input);
}

public interface ICtrlCounterBiz
{
    Task<FSharpResult<Evt_CtrlCounter_Edited, IDomainErr>> EditAsync(InputEditCtrlCounter input);
}

public abstract class CtrlBiz<T> where T : Ctrl
{
    private readonly ICtrlRepo<T> _repo;

    protected CtrlBiz(ICtrlRepo<T> repo) => _repo = repo;

    protected async Task<FSharpResult<TEvt, IDomainErr>> EditAsync<TEvt>(string code, Func<T, TEvt> edit)
    {
        var ctrl = await _repo.FindByCodeAsync(code);
        return ctrl is null
            ? FSharpResult<TEvt, IDomainErr>.NewError(new CtrlNotFoundErr("404", $"找不到指定的控制项(code={code})"))
            : FSharpResult<TEvt, IDomainErr>.NewOk(edit(ctrl));
    }
}

public class CtrlFlagBiz : CtrlBiz<CtrlFlag>, ICtrlFlagBiz
{
    public CtrlFlagBiz(ICtrlFlagRepo repo) : base(repo) { }

    public Task<FSharpResult<Evt_CtrlFlag_Edited, IDomainErr>> EditAsync(InputEditCtrlFlag input) =>
        EditAsync(input.Code, c => { var old = c.Value; c.Value = input.Value; return new Evt_CtrlFlag_Edited(c, old); });
}

public class CtrlRegisterBiz : CtrlBiz<CtrlRegister>, ICtrlRegisterBiz
{
    public CtrlRegisterBiz(ICtrlRegisterRepo repo) : base(repo) { }

    public Task<FSharpResult<Evt_CtrlRegister_Edited, IDomainErr>> EditAsync(InputEditCtrlRegister input) =>
        EditAsync(input.Code, c => { var old = c.Value; c.Value = input.Value; return new Evt_CtrlRegister_Edited(c, old); });
}

public class CtrlCounterBiz : CtrlBiz<CtrlCounter>, ICtrlCounterBiz
{
    public CtrlCounterBiz(ICtrlCounterRepo repo) : base(repo) { }

    public Task<FSharpResult<Evt_CtrlCounter_Edited, IDomainErr>> EditAsync(InputEditCtrlCounter input) =>
        EditAsync(input.Code, c => { var old = c.Current; c.Current = input.Current; return new Evt_CtrlCounter_Edited(c, old); });
}
