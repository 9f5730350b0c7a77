using Microsoft.Office.Interop.Word;

namespace DallaZa
{
    /// <summary>
    /// The Word automation methods the add-in calls through MSWordClass.
    /// </summary>
    public interface MSWordVBMethods
    {
        /// <summary>
        /// Position codes range 0 to 2; adjust factors are fractions, 1.0 keeps size.
        /// </summary>
        void PasteLogo(ref Application AppObject, string sLogo, int nHorizontalPos, int nVerticalPos, double dbAdjustX, double dbAdjustY, bool bDiffFirstPage);
    }
}
