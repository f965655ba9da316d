// Stand-in for the maker's FenbeRen.One.FuncResources (not served by any registry): function resources kept in memory.
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.FSharp.Core;

namespace FenbeRen.One.FuncResources;

public enum FuncResourceKind
{
    Func,
}

public class Input_AddFuncResource
{
    public string UniqueName { get; set; }
    public int ParentId { get; set; }
    public FuncResourceKind Kind { get; set; }
    public string Url { get; set; }
    public string Description { get; set; }
}

public class FuncResource : Input_AddFuncResource
{
    public int Id { get; set; }
}

public interface IFuncResourceRepo
{
    Task<FuncResource> LoadResourceByUniqueNameAsync(string uniqueName);
}

public interface IFuncResourceBiz
{
    Task<FSharpResult<FuncResource, string>> AddFuncResourceAsync(Input_AddFuncResource input);
}

public class InMemoryFuncResourceStore : IFuncResourceRepo, IFuncResourceBiz
{
    private readonly ConcurrentDictionary<string, FuncResource> _resources = new();
    private int _lastId;

    public Task<FuncResource> LoadResourceByUniqueNameAsync(string uniqueName) =>
        Task.FromResult(_resources.GetValueOrDefault(uniqueName));

    public Task<FSharpResult<FuncResource, string>> AddFuncResourceAsync(Input_AddFuncResource input)
    {
        var res = new FuncResource { Id = Interlocked.Increment(ref _lastId), UniqueName = input.UniqueName, ParentId = input.ParentId, Kind = input.Kind, Url = input.Url, Description = input.Description };
        return Task.FromResult(_resources.TryAdd(input.UniqueName, res)
            ? FSharpResult<FuncResource, string>.NewOk(res)
            : FSharpResult<FuncResource, string>.NewError($"功能资源已存在(UniqueName={input.UniqueName})"));
    }
}
