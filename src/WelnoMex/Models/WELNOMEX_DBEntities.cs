using System.Data.Entity;
using System.Data.Entity.Infrastructure;

namespace WelnoMex.Models
{
    /// <summary>
    /// Database-first context of the application's own tables (users and their site access); the
    /// model comes from the connection string's metadata.
    /// </summary>
    public partial class WELNOMEX_DBEntities : DbContext
    {
        public WELNOMEX_DBEntities()
            : base("name=WELNOMEX_DBEntities")
        {
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            throw new UnintentionalCodeFirstException();
        }

        public virtual DbSet<MAS_USR> MAS_USR { get; set; }
    }
}
