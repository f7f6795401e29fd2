/*
 * Entity Framework 6 context that opens the connection named FIS_HSG_DBEntities, exposes each
 * mapped table or view as a DbSet, and wraps six database functions as composable queries. Its
 * model must come from a designer mapping, because building one in code is refused. Each function
 * wrapper turns its string arguments into ObjectParameters, sending a typed NULL for a null
 * argument, and returns an Entity SQL query that runs only when enumerated. Dates reach the
 * functions as strings, not DateTime values.
 */
using System;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Infrastructure;
using System.Linq;

namespace WelnoMex.Areas.Housing.Models
{
    /// <summary>
    /// As with any DbContext, an instance is not meant to be shared across threads and should be
    /// disposed after use.
    /// </summary>
    public class FIS_HSG_DBEntities : DbContext
    {
        /// <summary>
        /// The name= form makes Entity Framework require a connection string with this exact name
        /// in the application config; if it is absent, the context fails at first use instead of
        /// falling back to a database of that name.
        /// </summary>
        public FIS_HSG_DBEntities()
            : base("name=FIS_HSG_DBEntities")
        {
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Reached only when Entity Framework tries to build the model from these classes,
            // which happens if the connection string carries no model metadata; throwing here
            // stops a code-built model from differing from the mapped schema.
            throw new UnintentionalCodeFirstException();
        }

        /// <summary>
        /// The sets are virtual, so a derived class such as a test double can override them.
        /// </summary>
        public virtual DbSet<AVY_BRDR_FRRW> AVY_BRDR_FRRW { get; set; }
        public virtual DbSet<AVY_BRDR_INSMN> AVY_BRDR_INSMN { get; set; }
        public virtual DbSet<AVY_BRDR_SEMEN_COLL> AVY_BRDR_SEMEN_COLL { get; set; }
        public virtual DbSet<AVY_BRDR_SEMEN_PDD> AVY_BRDR_SEMEN_PDD { get; set; }
        public virtual DbSet<AVY_QLY_TST_PGGRY> AVY_QLY_TST_PGGRY { get; set; }
        public virtual DbSet<BRDR_FRRW_HIST> BRDR_FRRW_HIST { get; set; }
        public virtual DbSet<CTRL_QLY_TST> CTRL_QLY_TST { get; set; }
        public virtual DbSet<V_AVY_BRDR_SEMEN_COLL> V_AVY_BRDR_SEMEN_COLL { get; set; }
        public virtual DbSet<V_AVY_BRDR_SEMEN_PDD> V_AVY_BRDR_SEMEN_PDD { get; set; }
        public virtual DbSet<V_HSGFRRDT01_BRDR_FRRW> V_HSGFRRDT01_BRDR_FRRW { get; set; }
        public virtual DbSet<V_HSGFRRDT01_BRDR_LIST> V_HSGFRRDT01_BRDR_LIST { get; set; }
        public virtual DbSet<V_HSGFRRDT01_BRDR_LOST> V_HSGFRRDT01_BRDR_LOST { get; set; }
        public virtual DbSet<V_HSGFRRDT01_BRDR_LOST_C> V_HSGFRRDT01_BRDR_LOST_C { get; set; }
        public virtual DbSet<V_HSGFRRDT01_BRDR_MVMT> V_HSGFRRDT01_BRDR_MVMT { get; set; }
        public virtual DbSet<V_HSGMATDT01_BRDR_INSMN> V_HSGMATDT01_BRDR_INSMN { get; set; }
        public virtual DbSet<V_HSGMATDT01_BRDR_LIST> V_HSGMATDT01_BRDR_LIST { get; set; }
        public virtual DbSet<V_HSGMATDT01_BRDR_LOST> V_HSGMATDT01_BRDR_LOST { get; set; }
        public virtual DbSet<V_HSGMATDT01_BRDR_MVMT> V_HSGMATDT01_BRDR_MVMT { get; set; }
        public virtual DbSet<V_HSGRPLDT01_BRDR_LIST> V_HSGRPLDT01_BRDR_LIST { get; set; }
        public virtual DbSet<V_HSGRPLDT01_BRDR_LOST> V_HSGRPLDT01_BRDR_LOST { get; set; }
        public virtual DbSet<V_HSGRPLDT01_BRDR_MVMT> V_HSGRPLDT01_BRDR_MVMT { get; set; }
        public virtual DbSet<V_HSGRPLDT01_RECIVE> V_HSGRPLDT01_RECIVE { get; set; }
        public virtual DbSet<V_RPT_HSG_BRDR_M> V_RPT_HSG_BRDR_M { get; set; }
        public virtual DbSet<V_RPT_HSG_BRDR_NRSRY> V_RPT_HSG_BRDR_NRSRY { get; set; }
        public virtual DbSet<V_RPT_HSG_FRRW> V_RPT_HSG_FRRW { get; set; }
        public virtual DbSet<V_RPT_HSG_MATE> V_RPT_HSG_MATE { get; set; }
        public virtual DbSet<V_RPT_HSG_NRSRY> V_RPT_HSG_NRSRY { get; set; }
        public virtual DbSet<V_RPT_HSG_PGGRY> V_RPT_HSG_PGGRY { get; set; }
        public virtual DbSet<V_RPT_HSG_RPLCMT> V_RPT_HSG_RPLCMT { get; set; }
        public virtual DbSet<TXN_HSG_FRRW> TXN_HSG_FRRW { get; set; }
        public virtual DbSet<TXN_HSG_MATE> TXN_HSG_MATE { get; set; }
        public virtual DbSet<TXN_HSG_NRSRY> TXN_HSG_NRSRY { get; set; }
        public virtual DbSet<TXN_HSG_RPLCMT> TXN_HSG_RPLCMT { get; set; }
        public virtual DbSet<HSG_ALL_HLT_CHK> HSG_ALL_HLT_CHK { get; set; }
        public virtual DbSet<HSG_TEMP_HMD> HSG_TEMP_HMD { get; set; }
        public virtual DbSet<TXN_HSG_BRDR_M> TXN_HSG_BRDR_M { get; set; }

        /// <summary>
        /// The namespace and function name in DbFunction must match the model's function import so
        /// that the method can also be translated inside a LINQ query; called directly, it builds
        /// the query below.
        /// </summary>
        [DbFunction("FIS_HSG_DBEntities", "GET_HSG_FRR")]
        public virtual IQueryable<GET_HSG_FRR_Result> GET_HSG_FRR(string sITE_ID, string hSG_ID, string tXN_DT)
        {
            // A null argument still needs a parameter: the typeof(string) overload creates one
            // with a known type but no value, which the database receives as NULL.
            var sITE_IDParameter = sITE_ID != null ?
                new ObjectParameter("SITE_ID", sITE_ID) :
                new ObjectParameter("SITE_ID", typeof(string));

            var hSG_IDParameter = hSG_ID != null ?
                new ObjectParameter("HSG_ID", hSG_ID) :
                new ObjectParameter("HSG_ID", typeof(string));

            var tXN_DTParameter = tXN_DT != null ?
                new ObjectParameter("TXN_DT", tXN_DT) :
                new ObjectParameter("TXN_DT", typeof(string));

            // The @ names in this Entity SQL text must equal the ObjectParameter names above; the
            // returned IQueryable runs nothing until enumerated, so a caller can add Where or
            // OrderBy and have them run in the database.
            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<GET_HSG_FRR_Result>("[FIS_HSG_DBEntities].[GET_HSG_FRR](@SITE_ID, @HSG_ID, @TXN_DT)", sITE_IDParameter, hSG_IDParameter, tXN_DTParameter);
        }

        /// <summary>
        /// Same pattern as GET_HSG_FRR with the same three arguments, differing only in function
        /// name and result type.
        /// </summary>
        [DbFunction("FIS_HSG_DBEntities", "GET_HSG_MAT")]
        public virtual IQueryable<GET_HSG_MAT_Result> GET_HSG_MAT(string sITE_ID, string hSG_ID, string tXN_DT)
        {
            var sITE_IDParameter = sITE_ID != null ?
                new ObjectParameter("SITE_ID", sITE_ID) :
                new ObjectParameter("SITE_ID", typeof(string));

            var hSG_IDParameter = hSG_ID != null ?
                new ObjectParameter("HSG_ID", hSG_ID) :
                new ObjectParameter("HSG_ID", typeof(string));

            var tXN_DTParameter = tXN_DT != null ?
                new ObjectParameter("TXN_DT", tXN_DT) :
                new ObjectParameter("TXN_DT", typeof(string));

            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<GET_HSG_MAT_Result>("[FIS_HSG_DBEntities].[GET_HSG_MAT](@SITE_ID, @HSG_ID, @TXN_DT)", sITE_IDParameter, hSG_IDParameter, tXN_DTParameter);
        }

        /// <summary>
        /// Same three-argument pattern, returning GET_HSG_NRS_Result rows.
        /// </summary>
        [DbFunction("FIS_HSG_DBEntities", "GET_HSG_NRS")]
        public virtual IQueryable<GET_HSG_NRS_Result> GET_HSG_NRS(string sITE_ID, string hSG_ID, string tXN_DT)
        {
            var sITE_IDParameter = sITE_ID != null ?
                new ObjectParameter("SITE_ID", sITE_ID) :
                new ObjectParameter("SITE_ID", typeof(string));

            var hSG_IDParameter = hSG_ID != null ?
                new ObjectParameter("HSG_ID", hSG_ID) :
                new ObjectParameter("HSG_ID", typeof(string));

            var tXN_DTParameter = tXN_DT != null ?
                new ObjectParameter("TXN_DT", tXN_DT) :
                new ObjectParameter("TXN_DT", typeof(string));

            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<GET_HSG_NRS_Result>("[FIS_HSG_DBEntities].[GET_HSG_NRS](@SITE_ID, @HSG_ID, @TXN_DT)", sITE_IDParameter, hSG_IDParameter, tXN_DTParameter);
        }

        /// <summary>
        /// Same three-argument pattern, returning GET_HSG_RPL_Result rows.
        /// </summary>
        [DbFunction("FIS_HSG_DBEntities", "GET_HSG_RPL")]
        public virtual IQueryable<GET_HSG_RPL_Result> GET_HSG_RPL(string sITE_ID, string hSG_ID, string tXN_DT)
        {
            var sITE_IDParameter = sITE_ID != null ?
                new ObjectParameter("SITE_ID", sITE_ID) :
                new ObjectParameter("SITE_ID", typeof(string));

            var hSG_IDParameter = hSG_ID != null ?
                new ObjectParameter("HSG_ID", hSG_ID) :
                new ObjectParameter("HSG_ID", typeof(string));

            var tXN_DTParameter = tXN_DT != null ?
                new ObjectParameter("TXN_DT", tXN_DT) :
                new ObjectParameter("TXN_DT", typeof(string));

            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<GET_HSG_RPL_Result>("[FIS_HSG_DBEntities].[GET_HSG_RPL](@SITE_ID, @HSG_ID, @TXN_DT)", sITE_IDParameter, hSG_IDParameter, tXN_DTParameter);
        }

        /// <summary>
        /// Takes the test type ahead of site and house, plus a date string named DT_QLY_TST,
        /// matching the field of AVY_QLY_TST_PGGRY that holds that date as a nullable DateTime.
        /// </summary>
        [DbFunction("FIS_HSG_DBEntities", "GET_QLY_TST")]
        public virtual IQueryable<GET_QLY_TST_Result> GET_QLY_TST(string qLY_TST_TP, string sITE_ID, string hSG_ID, string dT_QLY_TST)
        {
            var qLY_TST_TPParameter = qLY_TST_TP != null ?
                new ObjectParameter("QLY_TST_TP", qLY_TST_TP) :
                new ObjectParameter("QLY_TST_TP", typeof(string));

            var sITE_IDParameter = sITE_ID != null ?
                new ObjectParameter("SITE_ID", sITE_ID) :
                new ObjectParameter("SITE_ID", typeof(string));

            var hSG_IDParameter = hSG_ID != null ?
                new ObjectParameter("HSG_ID", hSG_ID) :
                new ObjectParameter("HSG_ID", typeof(string));

            var dT_QLY_TSTParameter = dT_QLY_TST != null ?
                new ObjectParameter("DT_QLY_TST", dT_QLY_TST) :
                new ObjectParameter("DT_QLY_TST", typeof(string));

            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<GET_QLY_TST_Result>("[FIS_HSG_DBEntities].[GET_QLY_TST](@QLY_TST_TP, @SITE_ID, @HSG_ID, @DT_QLY_TST)", qLY_TST_TPParameter, sITE_IDParameter, hSG_IDParameter, dT_QLY_TSTParameter);
        }

        /// <summary>
        /// Returns rows of a single nullable int rather than an entity; with FirstOrDefault, an
        /// empty result and a row holding NULL both give null, so the two cases cannot be told
        /// apart that way.
        /// </summary>
        [DbFunction("FIS_HSG_DBEntities", "GET_NET_AMT")]
        public virtual IQueryable<Nullable<int>> GET_NET_AMT(string sITE_ID, string sIZE, string pDD_DT)
        {
            var sITE_IDParameter = sITE_ID != null ?
                new ObjectParameter("SITE_ID", sITE_ID) :
                new ObjectParameter("SITE_ID", typeof(string));

            var sIZEParameter = sIZE != null ?
                new ObjectParameter("SIZE", sIZE) :
                new ObjectParameter("SIZE", typeof(string));

            var pDD_DTParameter = pDD_DT != null ?
                new ObjectParameter("PDD_DT", pDD_DT) :
                new ObjectParameter("PDD_DT", typeof(string));

            return ((IObjectContextAdapter)this).ObjectContext.CreateQuery<Nullable<int>>("[FIS_HSG_DBEntities].[GET_NET_AMT](@SITE_ID, @SIZE, @PDD_DT)", sITE_IDParameter, sIZEParameter, pDD_DTParameter);
        }
    }
}
