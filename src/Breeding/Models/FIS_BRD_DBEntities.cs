/*
 * Database-first Entity Framework context with three entity sets for querying and saving, plus two
 * wrappers that run imported database functions through the ObjectContext and return
 * ExecuteFunction's integer result.
 */
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Core.Objects;

namespace WelnoMex.Areas.Breeding.Models
{
    public class FIS_BRD_DBEntities : DbContext
    {
        public FIS_BRD_DBEntities()
            : base("name=FIS_BRD_DBEntities")
        {
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Throwing here stops Code First from building a model, so the named connection string
            // must carry the mapping metadata.
            throw new UnintentionalCodeFirstException();
        }

        public virtual DbSet<STG_BRDR_GGP> STG_BRDR_GGP { get; set; }
        public virtual DbSet<STG_BRDR_PS> STG_BRDR_PS { get; set; }
        public virtual DbSet<V_MAS_BRDR_ALL> V_MAS_BRDR_ALL { get; set; }

        public virtual int MERGE_BRDR_GGP_ALL(string siteId)
        {
            // A null siteId becomes a typed string parameter with no value, so SiteId is still
            // passed.
            var siteIdParameter = siteId != null ?
                new ObjectParameter("SiteId", siteId) :
                new ObjectParameter("SiteId", typeof(string));

            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("MERGE_BRDR_GGP_ALL", siteIdParameter);
        }

        public virtual int MERGE_BRDR_PS_ALL()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("MERGE_BRDR_PS_ALL");
        }
    }
}
