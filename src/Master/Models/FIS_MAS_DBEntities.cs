/*
 * Entity Framework context that exposes nineteen entity types as DbSet properties and takes its
 * connection from the configuration entry named FIS_MAS_DBEntities. The model must come from a
 * database-first mapping, because the model-building hook throws instead of letting Code First
 * conventions derive one from these classes. Callers query and change rows through the sets and
 * persist them with the inherited SaveChanges, so one context instance tracks every change made
 * through it until it is disposed.
 */
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.ComponentModel.DataAnnotations.Schema;

namespace WelnoMex.Areas.Master.Models
{
    public partial class FIS_MAS_DBEntities : DbContext
    {
        /// <summary>
        /// With the name= form, EF reads this key from the application's connection strings and
        /// fails if the key is missing, instead of treating the text as a database name.
        /// </summary>
        public FIS_MAS_DBEntities()
            : base("name=FIS_MAS_DBEntities")
        {
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Runs only when EF has to build the model by convention, which happens when the
            // connection string carries no model metadata. Throwing here keeps a mismatched Code
            // First model from being used quietly.
            throw new UnintentionalCodeFirstException();
        }

        /// <summary>
        /// Virtual so that EF or a test double can override them. DbContext assigns these sets when
        /// the context is constructed, so they are not null on a new instance.
        /// </summary>
        public virtual DbSet<MAS_AC> MAS_AC { get; set; }
        public virtual DbSet<MAS_BRDR_ALL> MAS_BRDR_ALL { get; set; }
        public virtual DbSet<MAS_BRDR_GGP> MAS_BRDR_GGP { get; set; }
        public virtual DbSet<MAS_BRDR_PS> MAS_BRDR_PS { get; set; }
        public virtual DbSet<MAS_BRDR_ST> MAS_BRDR_ST { get; set; }
        public virtual DbSet<MAS_COMPANY> MAS_COMPANY { get; set; }
        public virtual DbSet<MAS_CST> MAS_CST { get; set; }
        public virtual DbSet<MAS_CST_ADR> MAS_CST_ADR { get; set; }
        public virtual DbSet<MAS_DCN_CUST> MAS_DCN_CUST { get; set; }
        public virtual DbSet<MAS_DEPT> MAS_DEPT { get; set; }
        public virtual DbSet<MAS_DSTC_PROV> MAS_DSTC_PROV { get; set; }
        public virtual DbSet<MAS_GND> MAS_GND { get; set; }
        public virtual DbSet<MAS_HSG> MAS_HSG { get; set; }
        public virtual DbSet<MAS_ITM> MAS_ITM { get; set; }
        public virtual DbSet<MAS_ITM_GRP> MAS_ITM_GRP { get; set; }
        public virtual DbSet<MAS_LOST_TP> MAS_LOST_TP { get; set; }
        public virtual DbSet<MAS_SITE> MAS_SITE { get; set; }
        public virtual DbSet<STD_SALE_PRICE> STD_SALE_PRICE { get; set; }
        public virtual DbSet<MAS_MVMT_TP> MAS_MVMT_TP { get; set; }
    }
}
