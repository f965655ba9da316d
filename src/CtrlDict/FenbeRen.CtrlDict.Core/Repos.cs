/*
 * Reads control items from CtrlDictDbContext through one generic repository that is subclassed per
 * type. PaginateAsync applies the caller's query to an untracked set, then fetches one page and
 * separately counts the whole filtered query. FindByCodeAsync returns a tracked entity or null, so
 * changes made to the returned item are written by the context's next SaveChanges.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using FenbeRen.Zero.Core;

namespace FenbeRen.CtrlDict.Core;

public interface ICtrlRepo<T> where T : Ctrl
{
    Task<PagedResult<T>> PaginateAsync(int current, int pageSize, Func<IQueryable<T>, IQueryable<T>> query);
    Task<T> FindByCodeAsync(string code);
}

public interface ICtrlFlagRepo : ICtrlRepo<CtrlFlag> { }
public interface ICtrlRegisterRepo : ICtrlRepo<CtrlRegister> { }
public interface ICtrlCounterRepo : ICtrlRepo<CtrlCounter> { }

public class CtrlRepo<T> : ICtrlRepo<T> where T : Ctrl
{
    private readonly CtrlDictDbContext _db;

    public CtrlRepo(CtrlDictDbContext db) => _db = db;

    public async Task<PagedResult<T>> PaginateAsync(int current, int pageSize, Func<IQueryable<T>, IQueryable<T>> query)
    {
        // No ordering is added here, so the query passed in decides which rows land on each page.
        var q = query(_db.Set<T>().AsNoTracking());
        // Pages are 1-based: current=2, pageSize=1 skips 1 row and takes 1.
        var items = await q.Skip((current - 1) * pageSize).Take(pageSize).ToListAsync();
        return new PagedResult<T>(items, await q.CountAsync(), current, pageSize);
    }

    /// <summary>
    /// Tracking is left on, unlike PaginateAsync, because the biz layer edits the returned entity
    /// in place.
    /// </summary>
    public Task<T> FindByCodeAsync(string code) => _db.Set<T>().FirstOrDefaultAsync(c => c.Code == code);
}

public class CtrlFlagRepo : CtrlRepo<CtrlFlag>, ICtrlFlagRepo
{
    public CtrlFlagRepo(CtrlDictDbContext db) : base(db) { }
}

public class CtrlRegisterRepo : CtrlRepo<CtrlRegister>, ICtrlRegisterRepo
{
    public CtrlRegisterRepo(CtrlDictDbContext db) : base(db) { }
}

public class CtrlCounterRepo : CtrlRepo<CtrlCounter>, ICtrlCounterRepo
{
    public CtrlCounterRepo(CtrlDictDbContext db) : base(db) { }
}
