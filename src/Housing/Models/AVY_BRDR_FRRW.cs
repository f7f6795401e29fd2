/*
 * Plain entity for one farrowing row, with required dates and ids and nullable counts, weights,
 * causes and remarks.
 */
using System;

namespace WelnoMex.Areas.Housing.Models
{
    /// <summary>
    /// One farrowing of a sow (BRDR_FML_ID) in a farrowing house: piglets born, lost by
    /// cause, and the net count PIGLT_NET that the sheet adds up.
    /// </summary>
    public class AVY_BRDR_FRRW
    {
        /// <summary>
        /// Surrogate key of the farrowing row.
        /// </summary>
        public int BRDR_FRRW_SK { get; set; }
        public int USR_ID { get; set; }
        public string SITE_ID { get; set; }
        public string HSG_ID { get; set; }
        /// <summary>
        /// RCRD_DT is the day the row was entered, kept apart from FRRW_DT, the farrowing itself;
        /// both are required.
        /// </summary>
        public System.DateTime RCRD_DT { get; set; }
        public System.DateTime FRRW_DT { get; set; }
        public string BRDR_FML_ID { get; set; }
        /// <summary>
        /// GGP_F is text here, while the insemination record holds a nullable int under the same
        /// name.
        /// </summary>
        public string GGP_F { get; set; }
        /// <summary>
        /// Each count is nullable, so an unfilled figure is null rather than zero, and a sum over
        /// rows must allow for nulls.
        /// </summary>
        public Nullable<int> PIGLT_BORN_TOT { get; set; }
        /// <summary>
        /// Each cause text is paired with the quantity in the property after it.
        /// </summary>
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
        public Nullable<int> NO_OF_FRRW { get; set; }
        public Nullable<int> PIGLT_LOST { get; set; }
        public Nullable<int> PIGLT_NET { get; set; }
        /// <summary>
        /// The weaning date is nullable, unlike the two required dates above.
        /// </summary>
        public Nullable<System.DateTime> DT_OF_WEAN { get; set; }
    }
}
