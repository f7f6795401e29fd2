/*
 * Defines the row shapes returned by the context's GET_HSG_FRR, GET_HSG_MAT and GET_HSG_NRS
 * functions, which Entity Framework fills when a query from those wrappers is enumerated. Property
 * names and types must agree with the mapped result types, since materialization goes by them. The
 * classes hold values exactly as the functions return them and compute nothing, and they share no
 * base type, so the same figure may carry different names across them.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Data.Entity.Spatial;

namespace WelnoMex.Areas.Housing.Models
{
    // GET_HSG_FRR
    public class GET_HSG_FRR_Result
    {
        /// <summary>
        /// Almost every column is nullable, so code reading a row must handle NULLs from the
        /// function; HSG_FRRW_SK in particular may be absent.
        /// </summary>
        public string UK_KEY { get; set; }
        public Nullable<int> HSG_FRRW_SK { get; set; }
        public Nullable<int> USR_ID { get; set; }
        public string SITE_ID { get; set; }
        public string HSG_ID { get; set; }
        /// <summary>
        /// Returned as a nullable DateTime, although the wrapper takes the date argument as a
        /// string.
        /// </summary>
        public Nullable<System.DateTime> TXN_DT { get; set; }
        public Nullable<System.DateTime> RCRD_DT { get; set; }
        public string GND { get; set; }
        /// <summary>
        /// Balance, movement, loss and net quantities arrive already calculated; NET_QTY is not
        /// derived from the others here.
        /// </summary>
        public Nullable<int> BALANCE_QTY { get; set; }
        public Nullable<int> FROM_HSG_MATE_QTY { get; set; }
        public Nullable<int> FRRW_QTY { get; set; }
        public Nullable<int> BRN_NET_QTY { get; set; }
        public Nullable<int> TFR_QTY { get; set; }
        public Nullable<int> RCV_QTY { get; set; }
        public Nullable<int> DIED_TOT { get; set; }
        public Nullable<int> DSCRD_TOT { get; set; }
        public Nullable<int> WN_QTY { get; set; }
        public Nullable<int> NET_QTY { get; set; }
        /// <summary>
        /// Readings are int?, so only whole values can be held.
        /// </summary>
        public Nullable<int> TEMP_MNNG { get; set; }
        public Nullable<int> TEMP_EVNNG { get; set; }
        public Nullable<int> TEMP_AVG { get; set; }
        public Nullable<int> HMD_MNNG { get; set; }
        public Nullable<int> HMD_EVNNG { get; set; }
        public Nullable<int> HMD_AVG { get; set; }
        /// <summary>
        /// Nullable, so ordering by it must account for rows with no value.
        /// </summary>
        public Nullable<int> ORDER_NO { get; set; }
    }

    // GET_HSG_MAT
    public class GET_HSG_MAT_Result
    {
        public string UK_KEY { get; set; }
        /// <summary>
        /// Mirrors the FRR shape but carries HSG_MATE_SK and its own inflow columns.
        /// </summary>
        public Nullable<int> HSG_MATE_SK { get; set; }
        public Nullable<int> USR_ID { get; set; }
        public string SITE_ID { get; set; }
        public string HSG_ID { get; set; }
        public Nullable<System.DateTime> TXN_DT { get; set; }
        public Nullable<System.DateTime> RCRD_DT { get; set; }
        public string GND { get; set; }
        public Nullable<int> BALANCE_QTY { get; set; }
        /// <summary>
        /// Inflows are named FM_ here, where the FRR shape uses FROM_.
        /// </summary>
        public Nullable<int> FM_FRRW_QTY { get; set; }
        public Nullable<int> FM_RPLCMT_QTY { get; set; }
        public Nullable<int> TFR_QTY { get; set; }
        public Nullable<int> RCV_QTY { get; set; }
        public Nullable<int> DIED_TOT { get; set; }
        public Nullable<int> DSCRD_TOT { get; set; }
        /// <summary>
        /// CHG_ST and INSMN_TOT exist only in this shape.
        /// </summary>
        public Nullable<int> CHG_ST { get; set; }
        public Nullable<int> INSMN_TOT { get; set; }
        public Nullable<int> NET_QTY { get; set; }
        public Nullable<int> TEMP_MNNG { get; set; }
        public Nullable<int> TEMP_EVNNG { get; set; }
        public Nullable<int> TEMP_AVG { get; set; }
        public Nullable<int> HMD_MNNG { get; set; }
        public Nullable<int> HMD_EVNNG { get; set; }
        public Nullable<int> HMD_AVG { get; set; }
        public Nullable<int> ORDER_NO { get; set; }
    }

    // GET_HSG_NRS
    public class GET_HSG_NRS_Result
    {
        public string UK_KEY { get; set; }
        public Nullable<int> HSG_NRSRY_SK { get; set; }
        /// <summary>
        /// Named USER_ID here, not USR_ID as in the other two shapes, so shared code cannot read
        /// the same property across them.
        /// </summary>
        public Nullable<int> USER_ID { get; set; }
        public string SITE_ID { get; set; }
        public string HSG_ID { get; set; }
        public Nullable<System.DateTime> TXN_DT { get; set; }
        public Nullable<System.DateTime> RCRD_DT { get; set; }
        /// <summary>
        /// GEN is an int? where the other shapes have a string GND.
        /// </summary>
        public Nullable<int> GEN { get; set; }
        /// <summary>
        /// AGE and WEEK are non-nullable, so if the function returns NULL in either column, Entity
        /// Framework cannot set the property and enumeration throws.
        /// </summary>
        public int AGE { get; set; }
        public int WEEK { get; set; }
        public Nullable<int> BALANCE_QTY { get; set; }
        public Nullable<int> NEW_ARRV_QTY { get; set; }
        public Nullable<int> TFR_QTY { get; set; }
        public string HSG_DST { get; set; }
        /// <summary>
        /// Spelled RECIVE_QTY here, unlike RCV_QTY in the other shapes.
        /// </summary>
        public Nullable<int> RECIVE_QTY { get; set; }
        public string HSG_FORM { get; set; }
        public Nullable<int> DIED_TOT { get; set; }
        public Nullable<int> DSCRD_TOT { get; set; }
        public Nullable<int> SALE_TOT { get; set; }
        /// <summary>
        /// The net figure is NET_AMT here, not NET_QTY.
        /// </summary>
        public Nullable<int> NET_AMT { get; set; }
        /// <summary>
        /// Twelve DIED_ columns pair with twelve DSCRD_ columns by their numeric prefix; DIED_TOT
        /// and DSCRD_TOT are returned as given, not summed from them here.
        /// </summary>
        public Nullable<int> DIED_1_BRT { get; set; }
        public Nullable<int> DIED_2_COCH { get; set; }
        public Nullable<int> DIED_3_DRRHA { get; set; }
        public Nullable<int> DIED_4_LEG { get; set; }
        public Nullable<int> DIED_5_SKIN { get; set; }
        public Nullable<int> DIED_6_RED { get; set; }
        public Nullable<int> DIED_7_TET { get; set; }
        public Nullable<int> DIED_8_SLIM { get; set; }
        public Nullable<int> DIED_9_JNDCE { get; set; }
        public Nullable<int> DIED_10_ASCS { get; set; }
        public Nullable<int> DIED_11_HER { get; set; }
        public Nullable<int> DIED_12_OTHR { get; set; }
        public Nullable<int> DSCRD_1_BRT { get; set; }
        public Nullable<int> DSCRD_2_COCH { get; set; }
        public Nullable<int> DSCRD_3_DRRHA { get; set; }
        public Nullable<int> DSCRD_4_LEG { get; set; }
        public Nullable<int> DSCRD_5_SKIN { get; set; }
        public Nullable<int> DSCRD_6_RED { get; set; }
        public Nullable<int> DSCRD_7_TET { get; set; }
        public Nullable<int> DSCRD_8_SLIM { get; set; }
        public Nullable<int> DSCRD_9_JNDCE { get; set; }
        public Nullable<int> DSCRD_10_ASCS { get; set; }
        public Nullable<int> DSCRD_11_HER { get; set; }
        public Nullable<int> DSCRD_12_OTHR { get; set; }
        /// <summary>
        /// The five CAUS_ columns are ints here, while BRDR_FRRW_HIST holds its causes as strings.
        /// </summary>
        public Nullable<int> CAUS_1 { get; set; }
        public Nullable<int> CAUS_2 { get; set; }
        public Nullable<int> CAUS_3 { get; set; }
        public Nullable<int> CAUS_4 { get; set; }
        public Nullable<int> CAUS_5 { get; set; }
        /// <summary>
        /// The same six temperature and humidity columns as the other two shapes.
        /// </summary>
        public Nullable<int> TEMP_MNNG { get; set; }
        public Nullable<int> TEMP_EVNNG { get; set; }
        public Nullable<int> TEMP_AVG { get; set; }
        public Nullable<int> HMD_MNNG { get; set; }
        public Nullable<int> HMD_EVNNG { get; set; }
        public Nullable<int> HMD_AVG { get; set; }
    }
}
