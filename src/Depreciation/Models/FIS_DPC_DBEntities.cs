/*
 * Entity Framework context opened with the FIS_DPC_DBEntities connection string from
 * configuration, exposing three sets. OnModelCreating throws UnintentionalCodeFirstException, so
 * the model must come from the mapping named in that connection string, not from Code First.
 */
namespace WelnoMex.Areas.Depreciation.Models
{
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    
    public class FIS_DPC_DBEntities : DbContext
    {
        public FIS_DPC_DBEntities()
            : base("name=FIS_DPC_DBEntities")
        {
        }
    
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            throw new UnintentionalCodeFirstException();
        }
    
        public virtual DbSet<BRDR_DPRC> BRDR_DPRC { get; set; }
        public virtual DbSet<V_DEPRECIATE> V_DEPRECIATE { get; set; }
        public virtual DbSet<V_DEPRECIATE_RPT> V_DEPRECIATE_RPT { get; set; }
    }
}
