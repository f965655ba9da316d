// Stand-in for Itminus.FSharpExtensions (not served by any registry): query syntax over Task<FSharpResult<…>>.
using System;
using System.Threading.Tasks;
using Microsoft.FSharp.Core;

namespace Itminus.FSharpExtensions;

public static class TaskResultExtensions
{
    public static async Task<FSharpResult<TResult, TErr>> SelectMany<T, TNext, TResult, TErr>(this Task<FSharpResult<T, TErr>> source, Func<T, Task<FSharpResult<TNext, TErr>>> bind, Func<T, TNext, TResult> project)
    {
        var r = await source;
        if (r.IsError)
        {
            return FSharpResult<TResult, TErr>.NewError(r.ErrorValue);
        }
        var next = await bind(r.ResultValue);
        return next.IsError
            ? FSharpResult<TResult, TErr>.NewError(next.ErrorValue)
            : FSharpResult<TResult, TErr>.NewOk(project(r.ResultValue, next.ResultValue));
    }
}
