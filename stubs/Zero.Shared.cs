// Stand-in for the maker's FenbeRen.Zero.Shared (not served by any registry): the response shapes that the controllers return.
using System.Collections.Generic;

namespace FenbeRen.Zero.Shared;

public class Resp<T>
{
    public bool Success { get; set; }
    public T Data { get; set; }
    public string ErrorCode { get; set; }
    public string ErrorMessage { get; set; }

    public static implicit operator Resp<T>(ErrorInfo e) => new() { ErrorCode = e.Code, ErrorMessage = e.Message };
}

public class PagedResp<T>
{
    public bool Success { get; set; }
    public IList<T> Data { get; set; }
    public int Total { get; set; }
    public int Current { get; set; }
    public int PageSize { get; set; }
}

public record ErrorInfo(string Code, string Message)
{
    public static ErrorInfo MakeNew(string code, string message) => new(code, message);
}
