/*
 * Database-first Entity Framework context for the Transfer area, opened through the connection
 * string named FIS_TFR_DBEntities. It exposes five sales tables, two breeder tables and eleven
 * views as DbSets. Its model comes from that connection string's metadata.
 */
using System.Data.Entity;
using System.Data.Entity.Infrastructure;

namespace WelnoMex.Areas.Transfer.Models
{
    /// <summary>
    /// Database-first context of the sales and breeder-movement tables and their views; the model
    /// comes from the connection string's metadata, not from these classes.
    /// </summary>
    public partial class FIS_TFR_DBEntities : DbContext
    {
        public FIS_TFR_DBEntities()
            : base("name=FIS_TFR_DBEntities")
        {
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Throwing here stops Code First from building a model from these classes.
            throw new UnintentionalCodeFirstException();
        }

        /// <summary>
        /// The five sales sets: header, lines, the weaning and nursery price footers and the
        /// discount lines. All of them carry SALE_DOC_ID.
        /// </summary>
        public virtual DbSet<AVY_SALES_HDR> AVY_SALES_HDR { get; set; }
        public virtual DbSet<AVY_SALES_DTL> AVY_SALES_DTL { get; set; }
        public virtual DbSet<AVY_SALES_FOTR_WNNG> AVY_SALES_FOTR_WNNG { get; set; }
        public virtual DbSet<AVY_SALES_FOTR_NRSRY> AVY_SALES_FOTR_NRSRY { get; set; }
        public virtual DbSet<AVY_SALES_FOTR_DCN> AVY_SALES_FOTR_DCN { get; set; }
        /// <summary>
        /// Breeder movement and breeder loss tables.
        /// </summary>
        public virtual DbSet<BRDR_MVMT> BRDR_MVMT { get; set; }
        public virtual DbSet<BRDR_LOST> BRDR_LOST { get; set; }
        /// <summary>
        /// Each view maps with the key named in its class summary; EF gives one tracked object per
        /// key, so rows that share a key come back as copies of the first.
        /// </summary>
        public virtual DbSet<V_TFRSALDT01> V_TFRSALDT01 { get; set; }
        public virtual DbSet<V_TFRMVTDT01> V_TFRMVTDT01 { get; set; }
        public virtual DbSet<V_TFRMVTDT02_BRDR_LIST> V_TFRMVTDT02_BRDR_LIST { get; set; }
        public virtual DbSet<V_TFRRPTDT01> V_TFRRPTDT01 { get; set; }
        /// <summary>
        /// The V_RPT_ views hold the printed reports' data: movement cost header and lines, company
        /// address, and the sales note's header, lines and two footers.
        /// </summary>
        public virtual DbSet<V_RPT_MVMT_COST_HDR> V_RPT_MVMT_COST_HDR { get; set; }
        public virtual DbSet<V_RPT_MVMT_COST_DTL> V_RPT_MVMT_COST_DTL { get; set; }
        public virtual DbSet<V_RPT_COM_ADR> V_RPT_COM_ADR { get; set; }
        public virtual DbSet<V_RPT_SAL_HDR> V_RPT_SAL_HDR { get; set; }
        public virtual DbSet<V_RPT_SAL_DTL> V_RPT_SAL_DTL { get; set; }
        public virtual DbSet<V_RPT_SAL_NRSRY_FOTR> V_RPT_SAL_NRSRY_FOTR { get; set; }
        public virtual DbSet<V_RPT_SAL_WNNG_FOTR> V_RPT_SAL_WNNG_FOTR { get; set; }
    }
}
