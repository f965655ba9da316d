/*
 * Maps the three control item types into the EF Core model, with no DbSet properties, so these
 * Entity calls are what let Set<T>() work. The unique Code index keeps a code from appearing twice
 * within one type.
 */
using Microsoft.EntityFrameworkCore;

namespace FenbeRen.CtrlDict.Core;

public class CtrlDictDbContext : DbContext
{
    public CtrlDictDbContext(DbContextOptions<CtrlDictDbContext> options) : base(options) { }

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        modelBuilder.Entity<CtrlFlag>().HasIndex(c => c.Code).IsUnique();
        modelBuilder.Entity<CtrlRegister>().HasIndex(c => c.Code).IsUnique();
        modelBuilder.Entity<CtrlCounter>().HasIndex(c => c.Code).IsUnique();
    }
}
