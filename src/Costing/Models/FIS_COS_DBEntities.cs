/*
 * Entity Framework database-first context opened through the connection string named
 * FIS_COS_DBEntities, exposing two cost views as DbSets.
 */
namespace WelnoMex.Areas.Costing.Models
{
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    
    /// <summary>
    /// The cost reports' views over the housing cost tables.
    /// </summary>
    public class FIS_COS_DBEntities : DbContext
    {
        public FIS_COS_DBEntities()
            : base("name=FIS_COS_DBEntities")
        {
        }
    
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Throwing here stops Code First from building a model from these classes; the model
            // must come from the connection string's metadata.
            throw new UnintentionalCodeFirstException();
        }
    
        public virtual DbSet<V_COSTING_DR_OH_LG> V_COSTING_DR_OH_LG { get; set; }
        public virtual DbSet<V_COSTING_ALL> V_COSTING_ALL { get; set; }
    }
}
