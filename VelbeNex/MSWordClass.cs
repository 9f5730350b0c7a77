/*
 * Inserts an image file into the header of the current page of the active Word document, scaled
 * and placed in one of three horizontal and three vertical positions. PasteLogo first adds a
 * hidden copy of the picture to measure its size, scales that size and reads the page geometry. It
 * then picks offset formulas based on GetDocumentVersion, moves into the header, inserts the final
 * picture and deletes the hidden copy. GetDocumentVersion classifies the document by file
 * extension and by the major version that GetWordVersion parses from the application. Errors are
 * shown in a message box; PasteLogo rethrows them, while the version helpers return 0.
 */
using System;
using System.Reflection;
using Microsoft.Office.Interop.Word;

namespace DallaZa
{
    public class MSWordClass : MSWordVBMethods
    {
        /// <summary>
        /// nHorizontalPos and nVerticalPos take 0, 1 or 2; any other value leaves that offset at 0.
        /// dbAdjustX and dbAdjustY multiply the picture's measured width and height. bDiffFirstPage
        /// is written to every section. The method needs an active document and window.
        /// </summary>
        public void PasteLogo(ref Application AppObject, string sLogo, int nHorizontalPos, int nVerticalPos, double dbAdjustX, double dbAdjustY, bool bDiffFirstPage)
        {
            // Declared outside the try block so the catch block can delete the temporary measuring
            // shape.
            Shape wdShape0 = null;
            try
            {
                int LegacyView = 0;
                int iLeft = 0;
                int iTop = 0;
                InlineShape oPict;
                Shape wdShape;

                // Header panes are reached through print layout, so the view is switched before
                // SeekView is set.
                AppObject.ActiveWindow.View.Type = WdViewType.wdPrintView;

                if (LegacyView == 0)
                    AppObject.ActiveWindow.View.SeekView = WdSeekView.wdSeekCurrentPageHeader;
                else
                    AppObject.ActiveWindow.View.SeekView = WdSeekView.wdSeekCurrentPageFooter;

                object oMissing = Missing.Value;

                // This picture only supplies the image's size in points. It is hidden at once and
                // deleted after the real insertion, or in the catch block.
                wdShape0 = AppObject.ActiveDocument.Shapes.AddPicture(sLogo, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing);
                wdShape0.Visible = Microsoft.Office.Core.MsoTriState.msoFalse;
                int nPictureWidth = (int)Math.Round(wdShape0.Width);
                int nPictureHeight = (int)Math.Round(wdShape0.Height);
                // Size is rounded before and after scaling, e.g. width 100.4 becomes 100, and with
                // dbAdjustX 1.5 becomes 150.
                nPictureWidth = (int)Math.Round(nPictureWidth * dbAdjustX);
                nPictureHeight = (int)Math.Round(nPictureHeight * dbAdjustY);

                Document wdDoc = AppObject.ActiveDocument;

                // Word's object model uses -1 for true here, so each section gets -1 or 0.
                foreach (Section wdSec in wdDoc.Sections)
                    wdSec.PageSetup.DifferentFirstPageHeaderFooter = (bDiffFirstPage == true) ? -1 : 0;

                // Geometry comes from the document-wide PageSetup in points, with each value
                // rounded to a whole number.
                PageSetup wdDocPageSetup = AppObject.ActiveDocument.PageSetup;

                int nHeaderDistance = (int)Math.Round(wdDocPageSetup.HeaderDistance);
                int nFooterDistance = (int)Math.Round(wdDocPageSetup.FooterDistance);
                int nPageHeight = (int)Math.Round(wdDocPageSetup.PageHeight);
                int nPageWidth = (int)Math.Round(wdDocPageSetup.PageWidth);
                int nLeftMargin = (int)Math.Round(wdDocPageSetup.LeftMargin);
                int nRightMargin = (int)Math.Round(wdDocPageSetup.RightMargin);
                int nTopMargin = (int)Math.Round(wdDocPageSetup.TopMargin);
                int nBottomMargin = (int)Math.Round(wdDocPageSetup.BottomMargin);

                // Documents that report version 12 or higher use these formulas; version 0 from a
                // failed lookup falls to the else branch.
                if (GetDocumentVersion(ref AppObject) >= 12)
                {
                    switch(nHorizontalPos)
                    {
                            case 0:
                            iLeft=0;
                            break;
                            case 1:
                            // Offsets are relative to the left margin. With page width 612,
                            // margins 72 and picture width 100, the result is (612+72-72-100)/2-72
                            // = 184, so the picture spans 256 to 356 and is centred on the page.
                            iLeft = (int)Math.Round(((nPageWidth + nLeftMargin - nRightMargin - nPictureWidth) / 2.0) - nLeftMargin);
                            break;
                            case 2:
                            // Same example: 612-72-72-100 = 368, which puts the right edge at
                            // 72+368+100 = 540, the right margin.
                            iLeft = nPageWidth - nRightMargin - nLeftMargin - nPictureWidth;
                            break;
                    }
                    if (LegacyView == 0)
                    {
                        switch (nVerticalPos)
                        {
                            case 0:
                                iTop = 0;
                                break;
                            case 1:
                                // With page height 792, margins 72 and picture height 50, the
                                // result is 396-25-36 = 335.
                                iTop = (int)Math.Round((nPageHeight/2.0) - (nPictureHeight / 2.0) - ((nTopMargin + nBottomMargin) / 4.0));
                                break;
                            case 2:
                                // Same example: 792-72-50 = 670.
                                iTop = nPageHeight - nBottomMargin - nPictureHeight;
                                break;
                        }
                    }
                    else if (LegacyView == 1)
                    {
                        switch (nVerticalPos)
                        {
                            case 0:
                                iTop = (int)Math.Round(0 - nPictureHeight + ((nBottomMargin + nTopMargin) / 2.0));
                                break;
                            case 1:
                                iTop = (int)Math.Round(0 - nPictureHeight + ((nBottomMargin + nTopMargin) / 2.0));
                                break;
                            case 2:
                                iTop = (int)Math.Round(nPageHeight - nBottomMargin - (nPictureHeight / 2.0));
                                break;
                        }
                    }
                }
                else
                {
                    switch (nHorizontalPos)
                    {
                            case 0:
                            iLeft = 0;
                            break;
                            case 1:
                            iLeft = (int)Math.Round(((nPageWidth + nLeftMargin - nRightMargin - nPictureWidth) / 2.0) - nLeftMargin);
                            break;
                            case 2:
                            iLeft = nPageWidth - nRightMargin - nLeftMargin - nPictureWidth;
                            break;
                    }
                    if (LegacyView == 0)
                    {
                        switch (nVerticalPos)
                        {
                            case 0:
                                iTop = 0;
                                break;
                            case 1:
                                // Here top is measured from the top margin. With the same numbers,
                                // (792+72-72-50)/2-72 = 299.
                                iTop = (int)Math.Round(((nPageHeight + nTopMargin - nBottomMargin - nPictureHeight) / 2.0) - nTopMargin);
                                break;
                            case 2:
                                // Same example: 792-72-72-50 = 598, which ends the picture at the
                                // bottom margin.
                                iTop = nPageHeight - nBottomMargin - nTopMargin - nPictureHeight;
                                break;
                        }
                    }
                    else if (LegacyView == 1)
                    {
                        switch (nVerticalPos)
                        {
                            case 0:
                                iTop = (int)Math.Round(0 - nPictureHeight + ((nBottomMargin + nTopMargin) / 2.0));
                                break;
                            case 1:
                                iTop = (int)Math.Round(0 - nPictureHeight + ((nBottomMargin + nTopMargin) / 2.0));
                                break;
                            case 2:
                                iTop = (int)Math.Round(0 - nPictureHeight + ((nBottomMargin + nTopMargin) / 2.0));
                                break;
                        }
                    }
                }

                // A split window has its second pane closed so the header view applies to a single
                // pane.
                if (AppObject.ActiveWindow.View.SplitSpecial != WdSpecialPane.wdPaneNone)
                    AppObject.ActiveWindow.Panes[2].Close();

                // The non-short-circuit | evaluates both view checks. Normal and outline views are
                // switched to print layout.
                if (AppObject.ActiveWindow.ActivePane.View.Type == WdViewType.wdNormalView
                    | AppObject.ActiveWindow.ActivePane.View.Type == WdViewType.wdOutlineView)
                    AppObject.ActiveWindow.ActivePane.View.Type = WdViewType.wdPrintView;

                // SeekView is set again after the pane and view changes, so the selection is
                // inside the header for insertion.
                if (LegacyView == 0)
                    AppObject.ActiveWindow.View.SeekView = WdSeekView.wdSeekCurrentPageHeader;
                else
                    AppObject.ActiveWindow.View.SeekView = WdSeekView.wdSeekCurrentPageFooter;

                if (GetDocumentVersion(ref AppObject) >= 12)
                {
                    // Collapsing with no direction leaves an empty range at the start of the
                    // header, where the picture is anchored.
                    object objRange = AppObject.Selection.HeaderFooter.Range;
                    ((Range)objRange).Collapse(ref oMissing);

                    // The arguments mean not linked to the file and saved with the document.
                    // Converting the inline picture to a floating shape allows Left, Top, Width
                    // and Height to be set.
                    oPict = AppObject.Selection.InlineShapes.AddPicture(sLogo, false, true, ref objRange);
                    wdShape = oPict.ConvertToShape();
                    wdShape.Left = iLeft;
                    wdShape.Top = iTop;
                    wdShape.Width = nPictureWidth;
                    wdShape.Height = nPictureHeight;
                    wdShape0.Delete();
                }
                else
                {
                    // Older formats add a floating shape directly to the header with the computed
                    // position and size.
                    wdShape = AppObject.Selection.HeaderFooter.Shapes.AddPicture(sLogo, false, true, iLeft, iTop, nPictureWidth, nPictureHeight, ref oMissing);
                    wdShape0.Delete();
                }

                // The selection is collapsed so it does not stay on the picture before returning
                // to the main document.
                AppObject.Selection.Collapse(ref oMissing);

                AppObject.ActiveWindow.View.SeekView = WdSeekView.wdSeekMainDocument;
            }
            catch (Exception ex)
            {
                // The error is shown, the measuring shape is removed and the main document view is
                // restored. The exception is then rethrown so the caller sees the failure.
                Microsoft.VisualBasic.Interaction.MsgBox(ex.Message, Microsoft.VisualBasic.MsgBoxStyle.OkOnly, null);
                if (wdShape0 != null)
                    wdShape0.Delete();
                AppObject.ActiveWindow.View.SeekView = WdSeekView.wdSeekMainDocument;
                throw;
            }
        }

        /// <summary>
        /// Returns 12 for a .docx name when the application's major version is 12 or higher, 11 for
        /// a .doc name, and the application version for an unsaved document matching neither.
        /// Otherwise it returns 0, which is also the result on error. The name is upper-cased, so
        /// the extension check ignores case.
        /// </summary>
        public int GetDocumentVersion(ref Application AppObject)
        {
            int iDocVersion = 0;

            try
            {
                string sFileName = AppObject.ActiveDocument.FullName;
                sFileName = sFileName.ToUpper();
                // The non-short-circuit & calls GetWordVersion even when the name is not .docx.
                // ".DOCX" does not end with ".DOC", so a .docx in an older application falls
                // through to the unsaved check.
                if ((sFileName.EndsWith(".DOCX")) & GetWordVersion(ref AppObject) >= 12)
                    iDocVersion = 12;
                else if (sFileName.EndsWith(".DOC"))
                    iDocVersion = 11;
                else if (AppObject.ActiveDocument.Saved != true)
                    iDocVersion = GetWordVersion(ref AppObject);
            }
            catch (Exception ex)
            {
                Microsoft.VisualBasic.Interaction.MsgBox(ex.Message, Microsoft.VisualBasic.MsgBoxStyle.OkOnly, null);
            }
            return iDocVersion;
        }

        /// <summary>
        /// Returns the integer before the first dot of the application version string, e.g. "16.0"
        /// gives 16, or 0 after showing any error.
        /// </summary>
        public int GetWordVersion(ref Application AppObject)
        {
            int iVersion = 0;
            try
            {
                string sVersion;
                string[] sTemp;

                sVersion = AppObject.Version;
                // A limit of 2 splits only at the first dot, so later parts are kept together in
                // the second element and ignored.
                sTemp = sVersion.Split(".".ToCharArray(), 2);
                iVersion = Convert.ToInt32(sTemp[0]);
            }
            catch (Exception ex)
            {
                Microsoft.VisualBasic.Interaction.MsgBox(ex.Message, Microsoft.VisualBasic.MsgBoxStyle.OkOnly, null);
            }
            return iVersion;
        }
    }
}
