/*
 * Declares plain data classes made only of public auto-properties, with no methods, constructors
 * or validation, so none of them computes, checks or links any value; whatever fills an instance
 * decides its contents. Value-type properties (int, DateTime) read as 0 or DateTime.MinValue until
 * set, while Nullable<int>, Nullable<DateTime> and Nullable<decimal> properties read as null.
 * There is no shared state and no call order. Several classes carry identical member sets but are
 * distinct types, so moving data between them means assigning each property in turn.
 */
namespace WelnoMex.Areas.Housing.Models {
    using System;

    /// <summary>
    /// Every member is a string or a Nullable type, so an instance with nothing assigned is
    /// entirely null, including HSG_RPLCMT_SK and USR_ID. It repeats the count fields of
    /// TXN_HSG_RPLCMT (without the UDT_ pair), adds UK_KEY and BALANCE_QTY, and appends the six
    /// TEMP_/HMD_ fields of HSG_TEMP_HMD. Nothing in the class ties these groups to one another.
    /// </summary>
    public class GET_HSG_RPL_Result {
        public string UK_KEY { get; set; }
        public Nullable<int> HSG_RPLCMT_SK { get; set; }
        public Nullable<int> USR_ID { get; set; }
        public string SITE_ID { get; set; }
        public string HSG_ID { get; set; }
        /// <summary>
        /// TXN_DT and RCRD_DT are nullable here but plain DateTime in TXN_HSG_RPLCMT and
        /// HSG_TEMP_HMD. Copying into those classes therefore needs a fallback: reading .Value on a
        /// null Nullable&lt;DateTime&gt; throws InvalidOperationException, while
        /// GetValueOrDefault() gives DateTime.MinValue.
        /// </summary>
        public Nullable<System.DateTime> TXN_DT { get; set; }
        public Nullable<System.DateTime> RCRD_DT { get; set; }
        public string GND { get; set; }
        /// <summary>
        /// BALANCE_QTY has no matching property in TXN_HSG_RPLCMT or HSG_TEMP_HMD, so it is lost
        /// when data is copied into either of them by name.
        /// </summary>
        public Nullable<int> BALANCE_QTY { get; set; }
        public Nullable<System.DateTime> NEW_ARRV_DT { get; set; }
        public Nullable<int> NEW_ARRV_QTY { get; set; }
        public Nullable<int> TFR_QTY { get; set; }
        public Nullable<int> RCV_QTY { get; set; }
        public Nullable<int> DIED_TOT { get; set; }
        public Nullable<int> DSCRD_TOT { get; set; }
        public Nullable<int> BRDR_SALE_TOT { get; set; }
        /// <summary>
        /// NET_QTY is stored as given and is not recomputed from the counts above. Summing
        /// Nullable&lt;int&gt; values with + uses lifted operators: NEW_ARRV_QTY = 10 plus DIED_TOT
        /// = null gives null, not 10, unless GetValueOrDefault() is used on each term.
        /// </summary>
        public Nullable<int> NET_QTY { get; set; }
        public Nullable<int> TEMP_MNNG { get; set; }
        public Nullable<int> TEMP_EVNNG { get; set; }
        /// <summary>
        /// The averages are Nullable&lt;int&gt;, so any average placed here must already be a whole
        /// number. Computed in int arithmetic, (31 + 32) / 2 gives 31, not 31.5, because integer
        /// division truncates.
        /// </summary>
        public Nullable<int> TEMP_AVG { get; set; }
        public Nullable<int> HMD_MNNG { get; set; }
        public Nullable<int> HMD_EVNNG { get; set; }
        public Nullable<int> HMD_AVG { get; set; }
    }

    /// <summary>
    /// The counts come in numbered runs: seven WGHT_RNG_AMT, ten NOT_QUL_CAUS_AMT and fourteen
    /// ABRM_TP_AMT, each run followed by one or more total fields. WK is a string rather than a
    /// number, so it sorts and compares as text: "10" orders before "9".
    /// </summary>
    public class GET_QLY_TST_Result {
        public string UK_KEY { get; set; }
        public string HSG_ID { get; set; }
        public Nullable<int> AVY_QLY_TST_PGGRY_SK { get; set; }
        public string SITE_ID { get; set; }
        public string QLY_TST_TP { get; set; }
        public string WK { get; set; }
        public Nullable<System.DateTime> DT_QLY_TST { get; set; }
        public Nullable<int> WGHT_RNG_AMT_1 { get; set; }
        public Nullable<int> WGHT_RNG_AMT_2 { get; set; }
        public Nullable<int> WGHT_RNG_AMT_3 { get; set; }
        public Nullable<int> WGHT_RNG_AMT_4 { get; set; }
        public Nullable<int> WGHT_RNG_AMT_5 { get; set; }
        public Nullable<int> WGHT_RNG_AMT_6 { get; set; }
        public Nullable<int> WGHT_RNG_AMT_7 { get; set; }
        /// <summary>
        /// TOT_AMT is an independent property and is not kept equal to the seven WGHT_RNG_AMT
        /// values. Adding them directly yields null as soon as one is null: 10 + null + 5 gives
        /// null, whereas summing GetValueOrDefault() results gives 15.
        /// </summary>
        public Nullable<int> TOT_AMT { get; set; }
        public Nullable<int> NOT_QUL_CAUS_AMT_1 { get; set; }
        public Nullable<int> NOT_QUL_CAUS_AMT_2 { get; set; }
        public Nullable<int> NOT_QUL_CAUS_AMT_3 { get; set; }
        public Nullable<int> NOT_QUL_CAUS_AMT_4 { get; set; }
        public Nullable<int> NOT_QUL_CAUS_AMT_5 { get; set; }
        public Nullable<int> NOT_QUL_CAUS_AMT_6 { get; set; }
        public Nullable<int> NOT_QUL_CAUS_AMT_7 { get; set; }
        public Nullable<int> NOT_QUL_CAUS_AMT_8 { get; set; }
        public Nullable<int> NOT_QUL_CAUS_AMT_9 { get; set; }
        public Nullable<int> NOT_QUL_CAUS_AMT_10 { get; set; }
        /// <summary>
        /// NOT_QUL_TOT_AMT stands alone in the same way and is not derived from the ten
        /// NOT_QUL_CAUS_AMT fields.
        /// </summary>
        public Nullable<int> NOT_QUL_TOT_AMT { get; set; }
        public Nullable<int> ABRM_TP_AMT_1 { get; set; }
        public Nullable<int> ABRM_TP_AMT_2 { get; set; }
        public Nullable<int> ABRM_TP_AMT_3 { get; set; }
        public Nullable<int> ABRM_TP_AMT_4 { get; set; }
        public Nullable<int> ABRM_TP_AMT_5 { get; set; }
        public Nullable<int> ABRM_TP_AMT_6 { get; set; }
        public Nullable<int> ABRM_TP_AMT_7 { get; set; }
        public Nullable<int> ABRM_TP_AMT_8 { get; set; }
        public Nullable<int> ABRM_TP_AMT_9 { get; set; }
        public Nullable<int> ABRM_TP_AMT_10 { get; set; }
        public Nullable<int> ABRM_TP_AMT_11 { get; set; }
        public Nullable<int> ABRM_TP_AMT_12 { get; set; }
        public Nullable<int> ABRM_TP_AMT_13 { get; set; }
        public Nullable<int> ABRM_TP_AMT_14 { get; set; }
        /// <summary>
        /// ABRM_TOT_AMT and ABRM_TP_TOT_AMT both follow the fourteen ABRM_TP_AMT fields. They are
        /// two separately settable values, and the class neither links nor compares them.
        /// </summary>
        public Nullable<int> ABRM_TOT_AMT { get; set; }
        public Nullable<int> ABRM_TP_TOT_AMT { get; set; }
        /// <summary>
        /// NET_TOT_AMT is stored, not calculated from TOT_AMT or the other totals.
        /// </summary>
        public Nullable<int> NET_TOT_AMT { get; set; }
        public string REM { get; set; }
    }

    /// <summary>
    /// The key BRDR_FRRW_SK, USR_ID and both dates are non-nullable, so unset they read as 0 and
    /// DateTime.MinValue rather than null. CAUS_1 to CAUS_5 are Nullable&lt;int&gt; here, whereas
    /// the CAUS_ fields of the V_HSGFRRDT01_ and V_HSGMATDT01_ classes are strings, so values
    /// cannot move between them without conversion.
    /// </summary>
    public class HSG_ALL_HLT_CHK {
        public int BRDR_FRRW_SK { get; set; }
        public int USR_ID { get; set; }
        public System.DateTime RCRD_DT { get; set; }
        public System.DateTime HLT_CHK_DT { get; set; }
        public string SITE_ID { get; set; }
        public string HSG_ID { get; set; }
        public Nullable<int> CAUS_1 { get; set; }
        public Nullable<int> CAUS_2 { get; set; }
        public Nullable<int> CAUS_3 { get; set; }
        public Nullable<int> CAUS_4 { get; set; }
        public Nullable<int> CAUS_5 { get; set; }
    }

    /// <summary>
    /// Unlike the matching fields in GET_HSG_RPL_Result, the key and both dates are non-nullable. A
    /// date that was never assigned therefore cannot be detected with a null check; it has to be
    /// compared with DateTime.MinValue.
    /// </summary>
    public class HSG_TEMP_HMD {
        public int TEMP_HMD_SK { get; set; }
        public string SITE_ID { get; set; }
        public string HSG_ID { get; set; }
        public System.DateTime TXN_DT { get; set; }
        public System.DateTime RCRD_DT { get; set; }
        public Nullable<int> TEMP_MNNG { get; set; }
        public Nullable<int> TEMP_EVNNG { get; set; }
        public Nullable<int> TEMP_AVG { get; set; }
        public Nullable<int> HMD_MNNG { get; set; }
        public Nullable<int> HMD_EVNNG { get; set; }
        public Nullable<int> HMD_AVG { get; set; }
    }

    /// <summary>
    /// Holds the same count fields as TXN_HSG_RPLCMT but has BLOOD_LVL and BRDR_TP where that class
    /// has GND. Code that maps the two classes by property name will skip these strings.
    /// </summary>
    public class TXN_HSG_BRDR_M {
        public int HSG_BRDR_SK { get; set; }
        public int USR_ID { get; set; }
        public string SITE_ID { get; set; }
        public string HSG_ID { get; set; }
        public System.DateTime TXN_DT { get; set; }
        public System.DateTime RCRD_DT { get; set; }
        public string BLOOD_LVL { get; set; }
        public string BRDR_TP { get; set; }
        public Nullable<System.DateTime> NEW_ARRV_DT { get; set; }
        public Nullable<int> NEW_ARRV_QTY { get; set; }
        public Nullable<int> TFR_QTY { get; set; }
        public Nullable<int> RCV_QTY { get; set; }
        public Nullable<int> DIED_TOT { get; set; }
        public Nullable<int> DSCRD_TOT { get; set; }
        public Nullable<int> BRDR_SALE_TOT { get; set; }
        /// <summary>
        /// NET_QTY is only stored. The class does not derive it from NEW_ARRV_QTY, TFR_QTY,
        /// RCV_QTY, DIED_TOT, DSCRD_TOT or BRDR_SALE_TOT.
        /// </summary>
        public Nullable<int> NET_QTY { get; set; }
        /// <summary>
        /// USR_ID and RCRD_DT are required value types, but the UDT_USR_ID/UDT_DT pair is nullable
        /// and independent. An instance may have neither set, or only one of them, because nothing
        /// enforces that they are set together.
        /// </summary>
        public Nullable<int> UDT_USR_ID { get; set; }
        public Nullable<System.DateTime> UDT_DT { get; set; }
    }

    /// <summary>
    /// Besides the shared key, user, site, housing and date fields, it has its own counts
    /// (FROM_HSG_MATE_QTY, FRRW_QTY, BRN_NET_QTY, WN_QTY). These are all Nullable&lt;int&gt;, so
    /// none of them defaults to 0.
    /// </summary>
    public class TXN_HSG_FRRW {
        public int HSG_FRRW_SK { get; set; }
        public int USR_ID { get; set; }
        public string SITE_ID { get; set; }
        public string HSG_ID { get; set; }
        public System.DateTime TXN_DT { get; set; }
        public System.DateTime RCRD_DT { get; set; }
        public string GND { get; set; }
        public Nullable<int> FROM_HSG_MATE_QTY { get; set; }
        public Nullable<int> FRRW_QTY { get; set; }
        public Nullable<int> BRN_NET_QTY { get; set; }
        public Nullable<int> TFR_QTY { get; set; }
        public Nullable<int> RCV_QTY { get; set; }
        public Nullable<int> DIED_TOT { get; set; }
        public Nullable<int> DSCRD_TOT { get; set; }
        public Nullable<int> WN_QTY { get; set; }
        /// <summary>
        /// NET_QTY is assigned directly. Nothing here relates it to BRN_NET_QTY or to the transfer
        /// and loss counts.
        /// </summary>
        public Nullable<int> NET_QTY { get; set; }
        public Nullable<int> UDT_USR_ID { get; set; }
        public Nullable<System.DateTime> UDT_DT { get; set; }
    }

    /// <summary>
    /// Its counts (FM_FRRW_QTY, FM_RPLCMT_QTY, CHG_ST, INSMN_TOT) are all Nullable&lt;int&gt;.
    /// INSMN_TOT is declared after the UDT_ pair, which has no effect when properties are read or
    /// set by name.
    /// </summary>
    public class TXN_HSG_MATE {
        public int HSG_MATE_SK { get; set; }
        public int USR_ID { get; set; }
        public string SITE_ID { get; set; }
        public string HSG_ID { get; set; }
        public System.DateTime TXN_DT { get; set; }
        public System.DateTime RCRD_DT { get; set; }
        public string GND { get; set; }
        public Nullable<int> FM_FRRW_QTY { get; set; }
        public Nullable<int> FM_RPLCMT_QTY { get; set; }
        public Nullable<int> TFR_QTY { get; set; }
        public Nullable<int> RCV_QTY { get; set; }
        public Nullable<int> DIED_TOT { get; set; }
        public Nullable<int> DSCRD_TOT { get; set; }
        public Nullable<int> CHG_ST { get; set; }
        public Nullable<int> NET_QTY { get; set; }
        public Nullable<int> UDT_USR_ID { get; set; }
        public Nullable<System.DateTime> UDT_DT { get; set; }
        public Nullable<int> INSMN_TOT { get; set; }
    }

    /// <summary>
    /// The user identifier here is spelled USER_ID, not USR_ID as in the other classes, so code
    /// that matches properties by name has to use USER_ID for this type. The quantity result is
    /// NET_AMT rather than NET_QTY.
    /// </summary>
    public class TXN_HSG_NRSRY {
        public int HSG_NRSRY_SK { get; set; }
        public int USER_ID { get; set; }
        public string SITE_ID { get; set; }
        public string HSG_ID { get; set; }
        public System.DateTime TXN_DT { get; set; }
        public System.DateTime RCRD_DT { get; set; }
        /// <summary>
        /// GEN and WK_GEN are separate Nullable&lt;int&gt; values, and neither is computed from the
        /// other or from TXN_DT.
        /// </summary>
        public Nullable<int> GEN { get; set; }
        public Nullable<int> NEW_ARRV_QTY { get; set; }
        public Nullable<int> TFR_QTY { get; set; }
        /// <summary>
        /// HSG_DST is a string beside the Nullable&lt;int&gt; TFR_QTY, so it can be null
        /// independently of whether a transfer count is present.
        /// </summary>
        public string HSG_DST { get; set; }
        public Nullable<int> DIED_TOT { get; set; }
        public Nullable<int> DSCRD_TOT { get; set; }
        public Nullable<int> SALE_TOT { get; set; }
        public Nullable<int> NET_AMT { get; set; }
        /// <summary>
        /// The twelve DIED_n and twelve DSCRD_n fields pair by number and suffix, for example
        /// DIED_3_DRRHA with DSCRD_3_DRRHA. DIED_TOT and DSCRD_TOT are not summed from them;
        /// totalling them needs GetValueOrDefault() on each of the twelve, because one null term
        /// makes a plain + chain null.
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
        public Nullable<int> UDT_USR_ID { get; set; }
        public Nullable<System.DateTime> UDT_DT { get; set; }
        public Nullable<int> WK_GEN { get; set; }
    }

    /// <summary>
    /// Carries the same count fields as GET_HSG_RPL_Result, but HSG_RPLCMT_SK, USR_ID, TXN_DT and
    /// RCRD_DT are non-nullable here. Copying from that class requires handling nulls, while
    /// copying into it always succeeds.
    /// </summary>
    public class TXN_HSG_RPLCMT {
        public int HSG_RPLCMT_SK { get; set; }
        public int USR_ID { get; set; }
        public string SITE_ID { get; set; }
        public string HSG_ID { get; set; }
        public System.DateTime TXN_DT { get; set; }
        public System.DateTime RCRD_DT { get; set; }
        public string GND { get; set; }
        public Nullable<System.DateTime> NEW_ARRV_DT { get; set; }
        public Nullable<int> NEW_ARRV_QTY { get; set; }
        public Nullable<int> TFR_QTY { get; set; }
        public Nullable<int> RCV_QTY { get; set; }
        public Nullable<int> DIED_TOT { get; set; }
        public Nullable<int> DSCRD_TOT { get; set; }
        public Nullable<int> BRDR_SALE_TOT { get; set; }
        /// <summary>
        /// NET_QTY is a stored value, as in the other count classes, and is not recomputed when the
        /// counts change.
        /// </summary>
        public Nullable<int> NET_QTY { get; set; }
        public Nullable<int> UDT_USR_ID { get; set; }
        public Nullable<System.DateTime> UDT_DT { get; set; }
    }

    /// <summary>
    /// Unlike the housing classes it has no HSG_ID, only SITE_ID. The measurement fields are
    /// Nullable&lt;decimal&gt;, which keeps base-10 values exact: 0.1m + 0.2m equals 0.3m, whereas
    /// the same sum in double does not equal 0.3.
    /// </summary>
    public class V_AVY_BRDR_SEMEN_COLL {
        public string UK_KEY { get; set; }
        public int AVY_BRDR_SEMEN_COLL_SK { get; set; }
        public int USR_ID { get; set; }
        public string SITE_ID { get; set; }
        public System.DateTime COLL_DT { get; set; }
        public System.DateTime RCRD_DT { get; set; }
        public string FTHR_BRDR_ID { get; set; }
        public string GNE { get; set; }
        public Nullable<decimal> AMT { get; set; }
        public Nullable<decimal> GRD { get; set; }
        public Nullable<decimal> ACRS { get; set; }
        public Nullable<decimal> HD { get; set; }
        public Nullable<decimal> NECK { get; set; }
        public Nullable<decimal> MID_PCE { get; set; }
        public Nullable<decimal> TAIL { get; set; }
        public Nullable<decimal> IMPTR { get; set; }
        public Nullable<decimal> SPMC { get; set; }
        public Nullable<decimal> DOSE_1500M { get; set; }
        /// <summary>
        /// DOSE_REAL_USED and DOSE_1500M are independent stored values, and nothing computes one
        /// from the other or from AMT.
        /// </summary>
        public Nullable<decimal> DOSE_REAL_USED { get; set; }
        public Nullable<int> UDT_USR_ID { get; set; }
        public Nullable<System.DateTime> UDT_DT { get; set; }
    }

    /// <summary>
    /// COLL_DT and PDD_DT are required DateTime values and ITM_NO is a plain int, so unset they
    /// read as DateTime.MinValue and 0. The quantity fields are Nullable&lt;decimal&gt;.
    /// </summary>
    public class V_AVY_BRDR_SEMEN_PDD {
        public string UK_KEY { get; set; }
        public int AVY_BRDR_SEMEN_PDD_SK { get; set; }
        public string SITE_ID { get; set; }
        public System.DateTime COLL_DT { get; set; }
        public int ITM_NO { get; set; }
        public string SIZE { get; set; }
        public System.DateTime PDD_DT { get; set; }
        public Nullable<decimal> RMAN { get; set; }
        public Nullable<decimal> NEW_ARRV { get; set; }
        public Nullable<decimal> USE { get; set; }
        public Nullable<decimal> SALE { get; set; }
        public Nullable<decimal> DSTY { get; set; }
        /// <summary>
        /// NET_AMT is stored as given and is not derived from RMAN, NEW_ARRV, USE, SALE or DSTY.
        /// With lifted decimal arithmetic, 5m + null - 2m gives null.
        /// </summary>
        public Nullable<decimal> NET_AMT { get; set; }
        public string NOTE { get; set; }
    }

    /// <summary>
    /// Three cause slots each pair a string CAUS_n with a Nullable&lt;int&gt; CAUS_n_QTY. Either
    /// half can be set without the other. GGP_F is a string here but Nullable&lt;int&gt; in
    /// V_HSGMATDT01_BRDR_INSMN.
    /// </summary>
    public class V_HSGFRRDT01_BRDR_FRRW {
        public int BRDR_FRRW_SK { get; set; }
        public string SITE_ID { get; set; }
        public string HSG_ID { get; set; }
        public int USR_ID { get; set; }
        public System.DateTime RCRD_DT { get; set; }
        public System.DateTime FRRW_DT { get; set; }
        public string BRDR_FML_ID { get; set; }
        public string GGP_F { get; set; }
        public Nullable<int> PIGLT_BORN_TOT { get; set; }
        public string CAUS_1 { get; set; }
        public Nullable<int> CAUS_1_QTY { get; set; }
        public string CAUS_2 { get; set; }
        public Nullable<int> CAUS_2_QTY { get; set; }
        public string CAUS_3 { get; set; }
        public Nullable<int> CAUS_3_QTY { get; set; }
        public Nullable<int> ML_QTY { get; set; }
        public Nullable<int> FML_QTY { get; set; }
        public Nullable<int> PIGLT_TOT { get; set; }
        public Nullable<int> WGHT_TOT { get; set; }
        public Nullable<int> WGHT_AV { get; set; }
        public string REM { get; set; }
        /// <summary>
        /// PIGLT_TOT, PIGLT_LOST, PIGLT_NET and NO_OF_FRRW are all stored separately, and the class
        /// does not keep PIGLT_NET equal to any difference of the others.
        /// </summary>
        public Nullable<int> NO_OF_FRRW { get; set; }
        public Nullable<int> PIGLT_LOST { get; set; }
        public Nullable<int> PIGLT_NET { get; set; }
        public Nullable<System.DateTime> DT_OF_WEAN { get; set; }
        public string GND { get; set; }
    }

    /// <summary>
    /// Has exactly the same members as V_HSGFRRDT01_BRDR_MVMT, V_HSGMATDT01_BRDR_LIST,
    /// V_HSGMATDT01_BRDR_MVMT and V_HSGRPLDT01_BRDR_LIST. They are still unrelated types, so one
    /// cannot be assigned or cast to another; data moves only by copying each property.
    /// </summary>
    public class V_HSGFRRDT01_BRDR_LIST {
        public int BRDR_MVMT_SK { get; set; }
        public string DOC_CODE { get; set; }
        /// <summary>
        /// MVMT_TP and ACTV_ST are plain int, so an instance that was never filled reports 0 for
        /// both rather than null.
        /// </summary>
        public int MVMT_TP { get; set; }
        public string BRDR_ID { get; set; }
        public string BRDR_TP { get; set; }
        public string SITE_ID { get; set; }
        public string HSG_ID { get; set; }
        public System.DateTime NEW_ARRV_DT { get; set; }
        public System.DateTime MVMT_DT { get; set; }
        public int ACTV_ST { get; set; }
        /// <summary>
        /// DEST_HSG_ID and DEST_HSG_DT can each be null on their own, because nothing requires a
        /// destination date whenever a destination is present.
        /// </summary>
        public string DEST_HSG_ID { get; set; }
        public Nullable<System.DateTime> DEST_HSG_DT { get; set; }
        public int CRT_USR_ID { get; set; }
        public System.DateTime CRT_DT { get; set; }
        public Nullable<int> UDT_USR_ID { get; set; }
        public Nullable<System.DateTime> UDT_DT { get; set; }
        public string GND { get; set; }
    }

    /// <summary>
    /// Its members match V_HSGMATDT01_BRDR_LOST exactly. LOST_TP and NEW_ARRV_DT are nullable,
    /// while the key, USR_ID and both other dates are required.
    /// </summary>
    public class V_HSGFRRDT01_BRDR_LOST {
        public int BRDR_LOST_SK { get; set; }
        public int USR_ID { get; set; }
        public string SITE_ID { get; set; }
        public string HSG_ID { get; set; }
        public System.DateTime RCRD_DT { get; set; }
        public System.DateTime LOST_DT { get; set; }
        public Nullable<System.DateTime> NEW_ARRV_DT { get; set; }
        public string BRDR_ID { get; set; }
        public Nullable<int> LOST_TP { get; set; }
        public string CAUS_1 { get; set; }
        public string CAUS_2 { get; set; }
        public string CAUS_3 { get; set; }
        public string GND { get; set; }
    }

    /// <summary>
    /// Unlike V_HSGFRRDT01_BRDR_LOST, its USR_ID, RCRD_DT and LOST_DT are nullable and it uses
    /// BRDR_FML_ID instead of BRDR_ID. Each of the three causes carries separate die and discard
    /// counts.
    /// </summary>
    public class V_HSGFRRDT01_BRDR_LOST_C {
        public int BRDR_LOST_SK { get; set; }
        public Nullable<int> USR_ID { get; set; }
        public string SITE_ID { get; set; }
        public string HSG_ID { get; set; }
        public Nullable<System.DateTime> RCRD_DT { get; set; }
        public Nullable<System.DateTime> LOST_DT { get; set; }
        public string BRDR_FML_ID { get; set; }
        public Nullable<int> PIGLT_QTY { get; set; }
        public string CAUS_1 { get; set; }
        public Nullable<int> CAUS_1_DIE_QTY { get; set; }
        public Nullable<int> CAUS_1_DSCRD_QTY { get; set; }
        public string CAUS_2 { get; set; }
        public Nullable<int> CAUS_2_DIE_QTY { get; set; }
        public Nullable<int> CAUS_2_DSCRD_QTY { get; set; }
        public string CAUS_3 { get; set; }
        public Nullable<int> CAUS_3_DIE_QTY { get; set; }
        public Nullable<int> CAUS_3_DSCRD_QTY { get; set; }
        /// <summary>
        /// PIGLT_NET is stored independently of PIGLT_QTY and the six per-cause counts, so no
        /// subtraction happens here.
        /// </summary>
        public Nullable<int> PIGLT_NET { get; set; }
        public string GND { get; set; }
    }

    public class V_HSGFRRDT01_BRDR_MVMT {
        public int BRDR_MVMT_SK { get; set; }
        public string DOC_CODE { get; set; }
        public int MVMT_TP { get; set; }
        public string BRDR_ID { get; set; }
        public string BRDR_TP { get; set; }
        public string SITE_ID { get; set; }
        public string HSG_ID { get; set; }
        public System.DateTime NEW_ARRV_DT { get; set; }
        public System.DateTime MVMT_DT { get; set; }
        public int ACTV_ST { get; set; }
        public string DEST_HSG_ID { get; set; }
        public Nullable<System.DateTime> DEST_HSG_DT { get; set; }
        public int CRT_USR_ID { get; set; }
        public System.DateTime CRT_DT { get; set; }
        public Nullable<int> UDT_USR_ID { get; set; }
        public Nullable<System.DateTime> UDT_DT { get; set; }
        public string GND { get; set; }
    }

    /// <summary>
    /// It has two required int identifiers, AVY_BRDR_INSMN_SK and AVY_BRDR_INSMN_ID, which the
    /// class treats as unrelated. INSMN_ST and CAUS are strings, whereas BRDR_ST is
    /// Nullable&lt;int&gt;.
    /// </summary>
    public class V_HSGMATDT01_BRDR_INSMN {
        public int AVY_BRDR_INSMN_SK { get; set; }
        public int AVY_BRDR_INSMN_ID { get; set; }
        public int USR_ID { get; set; }
        public string SITE_ID { get; set; }
        public string HSG_ID { get; set; }
        public System.DateTime INSMN_DT { get; set; }
        public System.DateTime RCRD_DT { get; set; }
        public string BRDR_FML_ID { get; set; }
        public Nullable<int> GGP_F { get; set; }
        public string BRDR_ML_ID { get; set; }
        public string INSMN_ST { get; set; }
        public string CAUS { get; set; }
        public Nullable<int> BRDR_ST { get; set; }
        public Nullable<System.DateTime> BRDR_ST_CHG_DATE { get; set; }
        /// <summary>
        /// FRRW_FRCST_DT is stored, not computed from INSMN_DT, so it can be null or any date
        /// regardless of the insemination date.
        /// </summary>
        public Nullable<System.DateTime> FRRW_FRCST_DT { get; set; }
        public string GND { get; set; }
    }

    /// <summary>
    /// This member set is shared with the other BRDR_LIST and BRDR_MVMT classes; a change to one of
    /// them leaves the others as they are.
    /// </summary>
    public class V_HSGMATDT01_BRDR_LIST {
        public int BRDR_MVMT_SK { get; set; }
        public string DOC_CODE { get; set; }
        public int MVMT_TP { get; set; }
        public string BRDR_ID { get; set; }
        public string BRDR_TP { get; set; }
        public string SITE_ID { get; set; }
        public string HSG_ID { get; set; }
        public System.DateTime NEW_ARRV_DT { get; set; }
        public System.DateTime MVMT_DT { get; set; }
        public int ACTV_ST { get; set; }
        public string DEST_HSG_ID { get; set; }
        public Nullable<System.DateTime> DEST_HSG_DT { get; set; }
        public int CRT_USR_ID { get; set; }
        public System.DateTime CRT_DT { get; set; }
        public Nullable<int> UDT_USR_ID { get; set; }
        public Nullable<System.DateTime> UDT_DT { get; set; }
        public string GND { get; set; }
    }

    /// <summary>
    /// Its members match V_HSGFRRDT01_BRDR_LOST, but it is a separate type and not interchangeable
    /// with it.
    /// </summary>
    public class V_HSGMATDT01_BRDR_LOST {
        public int BRDR_LOST_SK { get; set; }
        public int USR_ID { get; set; }
        public string SITE_ID { get; set; }
        public string HSG_ID { get; set; }
        public System.DateTime RCRD_DT { get; set; }
        public System.DateTime LOST_DT { get; set; }
        public Nullable<System.DateTime> NEW_ARRV_DT { get; set; }
        public string BRDR_ID { get; set; }
        public Nullable<int> LOST_TP { get; set; }
        public string CAUS_1 { get; set; }
        public string CAUS_2 { get; set; }
        public string CAUS_3 { get; set; }
        public string GND { get; set; }
    }

    /// <summary>
    /// Same members as V_HSGMATDT01_BRDR_LIST; converting between the two needs a
    /// property-by-property copy.
    /// </summary>
    public class V_HSGMATDT01_BRDR_MVMT {
        public int BRDR_MVMT_SK { get; set; }
        public string DOC_CODE { get; set; }
        public int MVMT_TP { get; set; }
        public string BRDR_ID { get; set; }
        public string BRDR_TP { get; set; }
        public string SITE_ID { get; set; }
        public string HSG_ID { get; set; }
        public System.DateTime NEW_ARRV_DT { get; set; }
        public System.DateTime MVMT_DT { get; set; }
        public int ACTV_ST { get; set; }
        public string DEST_HSG_ID { get; set; }
        public Nullable<System.DateTime> DEST_HSG_DT { get; set; }
        public int CRT_USR_ID { get; set; }
        public System.DateTime CRT_DT { get; set; }
        public Nullable<int> UDT_USR_ID { get; set; }
        public Nullable<System.DateTime> UDT_DT { get; set; }
        public string GND { get; set; }
    }

    /// <summary>
    /// Same member set again as the other BRDR_LIST and BRDR_MVMT classes, with GND last and
    /// DEST_HSG_DT as the only nullable date besides UDT_DT.
    /// </summary>
    public class V_HSGRPLDT01_BRDR_LIST {
        public int BRDR_MVMT_SK { get; set; }
        public string DOC_CODE { get; set; }
        public int MVMT_TP { get; set; }
        public string BRDR_ID { get; set; }
        public string BRDR_TP { get; set; }
        public string SITE_ID { get; set; }
        public string HSG_ID { get; set; }
        public System.DateTime NEW_ARRV_DT { get; set; }
        public System.DateTime MVMT_DT { get; set; }
        public int ACTV_ST { get; set; }
        public string DEST_HSG_ID { get; set; }
        public Nullable<System.DateTime> DEST_HSG_DT { get; set; }
        public int CRT_USR_ID { get; set; }
        public System.DateTime CRT_DT { get; set; }
        public Nullable<int> UDT_USR_ID { get; set; }
        public Nullable<System.DateTime> UDT_DT { get; set; }
        public string GND { get; set; }
    }
}
