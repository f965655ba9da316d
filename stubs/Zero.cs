// Stand-in for the maker's FenbeRen.Zero (not served by any registry): conversions of results to responses.
using FenbeRen.Zero.Core;
using FenbeRen.Zero.Shared;
using Microsoft.FSharp.Core;

namespace FenbeRen.Zero;

public static class RespExtensions
{
    public static Resp<T> ToSuccessfulResp<T>(this T data) => new() { Success = true, Data = data };

    public static Resp<T> ToResp<T>(this FSharpResult<T, IDomainErr> r) =>
        r.IsOk ? r.ResultValue.ToSuccessfulResp() : ErrorInfo.MakeNew(r.ErrorValue.Code, r.ErrorValue.Message);

    public static PagedResp<T> ToPagedResp<T>(this PagedResult<T> r) =>
        new() { Success = true, Data = r.Items, Total = r.Total, Current = r.Current, PageSize = r.PageSize };
}
