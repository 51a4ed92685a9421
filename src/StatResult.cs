/*
 * One grid row of per-hour statistics: an Operator label, 24 hourly values in hours exposed as the
 * properties Hour0 to Hour23, a total Itogo, and a parallel prisut array. LoadOperators fills
 * hours and prisut, then calls CalcItogo; GetValue and GetPrisutstvie fetch a value by column
 * name.
 */
using System;

namespace InfinityStat
{
    public class StatResult
    {
        public string Operator { set; get; }
        /// <summary>
        /// Each HourN property reads and writes the matching hours slot, so grid columns bound to
        /// them show the array and edits land in it.
        /// </summary>
        public double Hour0 { get { return hours[0]; } set { hours[0] = value; } }
        public double Hour1 { get { return hours[1]; } set { hours[1] = value; } }
        public double Hour2 { get { return hours[2]; } set { hours[2] = value; } }
        public double Hour3 { get { return hours[3]; } set { hours[3] = value; } }
        public double Hour4 { get { return hours[4]; } set { hours[4] = value; } }
        public double Hour5 { get { return hours[5]; } set { hours[5] = value; } }
        public double Hour6 { get { return hours[6]; } set { hours[6] = value; } }
        public double Hour7 { get { return hours[7]; } set { hours[7] = value; } }
        public double Hour8 { get { return hours[8]; } set { hours[8] = value; } }
        public double Hour9 { get { return hours[9]; } set { hours[9] = value; } }
        public double Hour10 { get { return hours[10]; } set { hours[10] = value; } }
        public double Hour11 { get { return hours[11]; } set { hours[11] = value; } }
        public double Hour12 { get { return hours[12]; } set { hours[12] = value; } }
        public double Hour13 { get { return hours[13]; } set { hours[13] = value; } }
        public double Hour14 { get { return hours[14]; } set { hours[14] = value; } }
        public double Hour15 { get { return hours[15]; } set { hours[15] = value; } }
        public double Hour16 { get { return hours[16]; } set { hours[16] = value; } }
        public double Hour17 { get { return hours[17]; } set { hours[17] = value; } }
        public double Hour18 { get { return hours[18]; } set { hours[18] = value; } }
        public double Hour19 { get { return hours[19]; } set { hours[19] = value; } }
        public double Hour20 { get { return hours[20]; } set { hours[20] = value; } }
        public double Hour21 { get { return hours[21]; } set { hours[21] = value; } }
        public double Hour22 { get { return hours[22]; } set { hours[22] = value; } }
        public double Hour23 { get { return hours[23]; } set { hours[23] = value; } }
        /// <summary>
        /// Set only by CalcItogo or by direct assignment; it does not follow later changes to
        /// hours.
        /// </summary>
        public double Itogo { get; set; }
        public double[] hours = new double[24];
        /// <summary>
        /// Each slot stays at -1 unless the caller writes it; LoadOperators fills prisut only for
        /// user rows, so total rows keep -1.
        /// </summary>
        public double[] prisut = new double[24];
        public StatResult()
        {
            for (int i = 0; i < 24; i++) prisut[i] = -1;
        }

        /// <summary>
        /// Sums the 24 slots into Itogo, so it must run after hours is final for the total to
        /// match; LoadOperators calls it before turning load slots into percentages.
        /// </summary>
        public void CalcItogo()
        {
            double t = 0;
            for (int i = 0; i < 24; i++) t += hours[i];
            Itogo = t;
        }

        /// <summary>
        /// Maps 'Itogo' or 'HourN' to its value, e.g. 'Hour7' gives hours[7]; any other name gives
        /// -1, which cannot be told apart from a stored -1.
        /// </summary>
        public double GetValue(string PropertyName)
        {
            if (PropertyName == "Itogo") return Itogo;
            string[] names = new string[] { "Hour0", "Hour1", "Hour2", "Hour3", "Hour4", "Hour5", "Hour6", "Hour7", "Hour8", "Hour9", "Hour10", "Hour11", "Hour12", "Hour13", "Hour14", "Hour15", "Hour16", "Hour17", "Hour18", "Hour19", "Hour20", "Hour21", "Hour22", "Hour23" };
            for (int i = 0; i < 24; i++) if (names[i].CompareTo(PropertyName) == 0) return hours[i];
            return -1;
        }
        /// <summary>
        /// The same lookup over prisut; 'Itogo' has no entry here and gives -1.
        /// </summary>
        public double GetPrisutstvie(string PropertyName)
        {
            string[] names = new string[] { "Hour0", "Hour1", "Hour2", "Hour3", "Hour4", "Hour5", "Hour6", "Hour7", "Hour8", "Hour9", "Hour10", "Hour11", "Hour12", "Hour13", "Hour14", "Hour15", "Hour16", "Hour17", "Hour18", "Hour19", "Hour20", "Hour21", "Hour22", "Hour23" };
            for (int i = 0; i < 24; i++) if (names[i].CompareTo(PropertyName) == 0) return prisut[i];
            return -1;
        }
    }
}
