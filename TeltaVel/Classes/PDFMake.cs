/*
 * Renders the document described by Facture into a PDF by drawing its fields onto the first page
 * of a template PDF, then saves an encrypted copy. GenerateFacture runs GenerateFactureTask on a
 * background task. That method loads PDFTemplateSettings, whose Positions map field keys to
 * Rectangle boxes, and draws each field whose key is present through drawString or
 * drawStringNoBreaks. Both helpers read the settings and pdfPage properties, which
 * GenerateFactureTask assigns first. Product rows run downward from the Description box, VAT
 * amounts are grouped per rate, and the saved file refuses editing and extraction but allows
 * printing.
 */
using NMoneys;

using PdfLib;

using PdfSharp.Drawing;
using PdfSharp.Drawing.Layout;
using XFontStyle = PdfSharp.Drawing.XFontStyleEx;

using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace TeltaVel.Classes
{
    /// <summary>
    /// Each run overwrites the instance's settings and pdfPage, so one instance should not generate
    /// two files at the same time.
    /// </summary>
    class PDFMake
    {
        /// <summary>
        /// Must be set before GenerateFacture; every value printed on the page is read from it.
        /// </summary>
        internal Facture Facture { get; set; }

        /// <summary>
        /// Reassigned from PDFTemplateSettings.Load at the start of each run; the drawing code
        /// changes its Rectangle entries in place (Y shifts, forced bold).
        /// </summary>
        PDFTemplateSettings settings { get; set; }

        /// <summary>
        /// Graphics for the output page; GenerateFactureTask sets it before either drawing helper
        /// uses it.
        /// </summary>
        XGraphics pdfPage { get; set; }

        /// <summary>
        /// Draws wrapping text through a new XTextFormatter, which also breaks lines at "\n". The
        /// cast adds one because XParagraphAlignment uses 0 for Default, so TextAlign 0 becomes
        /// Left, 1 Center and 2 Right. Bold is chosen only for an exact, case-sensitive "bold".
        /// </summary>
        void drawString(string text, Rectangle rect)
        {
            var textFormatter = new XTextFormatter(pdfPage);
            textFormatter.Alignment = (XParagraphAlignment)(((int)rect.TextAlign) + 1);
            XFontStyle style = XFontStyle.Regular;
            if (rect.fontWeight!=null   && rect.fontWeight.Equals("bold"))
            {
                style = XFontStyle.Bold;
            }
            XFont fontNormal = new XFont(settings.Font, rect.fontSize, style);
            XRect xRectFrame = getXRect(rect);
            XBrush brush = new XSolidBrush(XColor.FromKnownColor(XKnownColor.Black));
            // XTextFormatter accepts only the TopLeft format; horizontal placement comes from its
            // Alignment property set above.
            textFormatter.DrawString(text, fontNormal, brush, xRectFrame, XStringFormats.TopLeft);
        }

        /// <summary>
        /// Single-line variant used for the totals: XGraphics.DrawString does not wrap. TextAlign
        /// is cast straight to XStringAlignment (0 Near, 1 Center, 2 Far), so a right-aligned
        /// amount ends at the box's right edge. Here bold matching ignores case.
        /// </summary>
        void drawStringNoBreaks(string text, Rectangle rect)
        {
            var format = new XStringFormat();
            format.Alignment = (XStringAlignment)rect.TextAlign;
            XFontStyle style = XFontStyle.Regular;
            if (rect.fontWeight != null && rect.fontWeight.Equals("bold",StringComparison.InvariantCultureIgnoreCase))
            {
                style = XFontStyle.Bold;
            }
            XFont fontNormal = new XFont(settings.Font, rect.fontSize, style);
            XRect xRectFrame = getXRect(rect);
            XBrush brush = new XSolidBrush(XColor.FromKnownColor(XKnownColor.Black));
            pdfPage.DrawString(text, fontNormal, brush, xRectFrame, format);
        }
        /// <summary>
        /// Returns a thread-pool task. Callers such as SendGmail wait on it before using the file,
        /// and exceptions from drawing or saving surface through the task.
        /// </summary>
        internal Task GenerateFacture(string outputFilename)
        {
            return Task.Factory.StartNew(() => GenerateFactureTask(outputFilename));
        }

        /// <summary>
        /// Used for the shared formatter in the VAT summary; any value other than Center or Right
        /// falls back to Left.
        /// </summary>
        XParagraphAlignment getXAlign(Rectangle r)
        {
            if (r.TextAlign == Rectangle.Align.Center)
            {
                return XParagraphAlignment.Center;
            }
            else if(r.TextAlign == Rectangle.Align.Right)
            {
                return XParagraphAlignment.Right;
            }else
            {
                return XParagraphAlignment.Left;
            }
           
        }

        /// <summary>
        /// Values are used as given, in points measured from the page's top-left corner, which is
        /// the XGraphics default.
        /// </summary>
        XRect getXRect(Rectangle r)
        {
            return new XRect(r.X, r.Y, r.Width, r.Height);
        }

        void GenerateFactureTask(string outputFilename)
        {
            // Must precede the first XFont created below, so the custom resolver can supply
            // settings.Font.
            FontResolver.Register();
            XPdfFontOptions options = new XPdfFontOptions(PdfSharp.Pdf.PdfFontEncoding.Unicode);
                     
            settings = PDFTemplateSettings.Load(TemplateManager.Instance.PathXML);

            // Base vertical step in points; LineSpacing 3 gives 18. It spaces the address line and
            // the VAT summary rows, and 1.5 times it spaces the product rows.
            int Multiplicator = settings.LineSpacing + 15;
            // Import mode is what lets the template's first page be copied into the new document;
            // any further template pages are not used.
            PdfDocument template = PdfReader.Open(TemplateManager.Instance.PathPDF, PdfDocumentOpenMode.Import);
            PdfDocument doc = new PdfDocument();
            doc.AddPage(template.Pages[0]);
            PdfPage page = doc.Pages[0];
            XFont fontNormal = new XFont(settings.Font, 10, XFontStyle.Regular, options);
            XFont fontBold = new XFont(settings.Font, 10, XFontStyle.Bold, options);

            // Drawing lands on top of the imported template content, so the template supplies the
            // static layout.
            XGraphics g = XGraphics.FromPdfPage(page);
            pdfPage = g;
            // Used only for the VAT summary rows; the other fields go through drawString, which
            // creates its own formatter.
            XTextFormatter tf = new XTextFormatter(g);

            // brush
            XBrush brush = new XSolidBrush(XColor.FromKnownColor(XKnownColor.Black));

            /* 
             * Client firstname, lastname
             */
            if (settings.Positions.ContainsKey("NomClient"))
            {
                // r is the stored settings entry, so the bold flag and Y shift below change it for
                // the rest of this run.
                Rectangle r = settings.Positions["NomClient"];
                XRect clientRect = getXRect(r);
                tf.LayoutRectangle = clientRect;
                tf.Font = fontNormal;
                r.fontWeight = "bold";
                drawString(this.Facture.Name, r);
                clientRect = new XRect(clientRect.Location.X, clientRect.Location.Y + Multiplicator, clientRect.Size.Width, clientRect.Size.Height);
                // Moves the box down one base step so the address starts under the name; the
                // newline then puts the country on the next line.
                r.Y = r.Y + Multiplicator;
                // Clears the bold used for the name so the address prints in regular weight.
                r.fontWeight = null;
                // country
                drawString(this.Facture.Address+"\n" + this.Facture.AddressCountry, r);
               
            }

            /* 
             * A propos
             */
            // Demo show or not
            try
            {
                // Any exception raised while checking for or drawing the demo line is swallowed,
                // so the document is still produced.
                if (MyUtils.isShowTeaser())
                {
                    Rectangle r = new Rectangle();
                    r.fontColor = "#ff0000";
                    r.X = 0;
                    r.Y = 20;
                    r.Height = 10;
                    r.Width = 1000;
                    r.fontSize = 10;
                    r.TextAlign = Rectangle.Align.Left;
                    // Insert with a count of 10 repeats the localized label and separator ten
                    // times across the 1000-point-wide strip.
                    string s = new StringBuilder().Insert(0, MyUtils.GetText("PDFDEMO") + " - ", 10).ToString();
                    drawString(s, r);

                }
            }catch(Exception e)
            {
                // quietly ignore
            }
            /*
             * Date du jour
             */
            if (settings.Positions.ContainsKey("Date"))
            {
                // Uses the current culture's short date pattern.
                drawString(this.Facture.Date.ToShortDateString(), settings.Positions["Date"]);

            }
            /*
             * Numero client
             */
            if (settings.Positions.ContainsKey("NumClient"))
            {
                drawString(this.Facture.RefClient, settings.Positions["NumClient"]);
            }
            /* 
                * Numero TVA
                */
            if (settings.Positions.ContainsKey("NumTVA"))
            {
                string numTVA = this.Facture.NumTva.ToString();
                // A blank or whitespace-only number is replaced by asterisks, so the field is
                // never printed empty.
                if (String.IsNullOrWhiteSpace(numTVA))
                {
                    numTVA = "***************";
                }
                drawString(numTVA, settings.Positions["NumTVA"]);
            }
            /*
             * Référence facture
             */
            if (settings.Positions.ContainsKey("NumFacture"))
            {
                drawString(this.Facture.RefFacture, settings.Positions["NumFacture"]);
            }


            /* 
             * Type facture (Facture ou devis ou note de crédit)
             */
            if (settings.Positions.ContainsKey("TypeFacture"))
            {
                string type =MyUtils.GetDocumentType(this.Facture.Type).ToUpper();
                // Forces bold on the stored entry, whatever the template specifies.
                settings.Positions["TypeFacture"].fontWeight = "bold";
                drawString(type, settings.Positions["TypeFacture"]);
            }

            /*
            * Produit par produit
            * - Quantité
            * - Description
            * - Prix unitaire
            * - Remise 
            * - Prix Total
            * 
            */
            if (settings.Positions.ContainsKey("Description"))
            {
                // rect tracks the current product row. Only its Y is copied to the other columns,
                // which keep their own X and width.
                XRect rect = getXRect(settings.Positions["Description"]);

                // list of VAT percentage
                List<decimal> VATs = new List<decimal>();

                // Parallel to VATs: index i holds the summed TotalTVA of every product at rate
                // VATs[i], in order of first appearance. Products at 21, 6 and 21 with TotalTVA
                // 2.10, 0.60 and 4.20 give VATs [21, 6] and subtotals [6.30, 0.60].
                List<decimal> VATsSubTotals = new List<decimal>();

                // multiply the line height by 1.5
                double multiplicator = 1.5;

                foreach (Produit p in this.Facture.Produits)
                {
                    if (!VATs.Contains(p.TauxTVA))
                    {
                        VATs.Add(p.TauxTVA);
                        VATsSubTotals.Add(0);
                    }
                    string productVATString = p.TauxTVA + "%";
                    VATsSubTotals[VATs.IndexOf(p.TauxTVA)] += p.TotalTVA;

                    tf.Alignment = XParagraphAlignment.Left;

                    /*
                    * Description
                    */

                    string description = "";
                    if (p.Name != null)
                    {
                        description = p.Name;
                    }
                    // Each column entry's Y is set to the current row before drawing, so all
                    // columns of one product share a line.
                    settings.Positions["Description"].Y = rect.Location.Y; 
                   drawString(description, settings.Positions["Description"]);

                    // Zero-quantity rows print only their description. Their VAT was already added
                    // above, and the row still advances.
                    if (p.Qty != 0)
                    {
                        // Money formats amounts with the invoice currency's symbol and formatting
                        // rules.
                        Money mPPU = new Money(p.Price, this.Facture.Currency);
                         Money mTotalHTVA = new Money(p.TotalHTVA, this.Facture.Currency);

                        /*
                        * Quantité
                        */
                        if (settings.Positions.ContainsKey("Qty"))
                        {
                            settings.Positions["Qty"].Y = rect.Location.Y;
                            // Quantity and discount use the invariant culture, so a decimal point
                            // is printed whatever the machine's culture.
                            drawString(p.Qty.ToString(CultureInfo.InvariantCulture), settings.Positions["Qty"]);

                        }
                        /*
                         * Prix par unité
                         */
                        if (settings.Positions.ContainsKey("PPU"))
                        {
                            settings.Positions["PPU"].Y = rect.Location.Y;
                            drawString(mPPU.ToString(), settings.Positions["PPU"]);
                            
                        }
                        /*
                         * Discount
                         */
                        if (settings.Positions.ContainsKey("Discount"))
                        {
                            settings.Positions["Discount"].Y = rect.Location.Y;
                            drawString(p.Discount.ToString(CultureInfo.InvariantCulture), settings.Positions["Discount"]);


                        }
                        /*
                        * Total price
                        */
                        if (settings.Positions.ContainsKey("TotalPrice"))
                        {
                            settings.Positions["TotalPrice"].Y = rect.Location.Y;
                            drawString(mTotalHTVA.ToString(), settings.Positions["TotalPrice"]);
                        }
                        /*
                        * TVA %age
                        */
                        if (settings.Positions.ContainsKey("ProductTVA"))
                        {
                            settings.Positions["ProductTVA"].Y = rect.Location.Y;
                            drawString(productVATString, settings.Positions["ProductTVA"]);
                        }

                    }
                    // Advances 1.5 base steps per product, for example 27 points when the base
                    // step is 18.
                    rect = new XRect(rect.Location.X, rect.Location.Y + Multiplicator * multiplicator, rect.Size.Width, rect.Size.Height);
                }

                /*
                 * Montant total
                 */
                if (settings.Positions.ContainsKey("TauxTVALabel") &&
                    settings.Positions.ContainsKey("TauxTVA"))
                {
                    // Summary rows start at the template positions, and each further rate moves
                    // both boxes down one base step. The amount shown is the summed VAT for that
                    // rate.
                    Rectangle rLab = settings.Positions["TauxTVALabel"];
                    Rectangle r = settings.Positions["TauxTVA"];
                    for (int i = 0; i < VATs.Count; i++)
                    {
                        var vat = VATs[i];
                        var subtotal = VATsSubTotals[i];

                        tf.Alignment = getXAlign(rLab);

                        // Uses the 10-point regular font, regardless of the Rectangle's fontSize
                        // or fontWeight.
                        tf.DrawString(vat + "%", fontNormal, brush, getXRect(rLab));
                        tf.Alignment = getXAlign(r);
                        Money mTotal = new Money(subtotal, this.Facture.Currency);
                        tf.DrawString(mTotal.ToString(), fontNormal, brush, getXRect(r));

                        rLab.Y = rLab.Y + Multiplicator;
                        r.Y = r.Y + Multiplicator;
                    }

                }
            }
            tf.Alignment = XParagraphAlignment.Right;
            // Document totals come straight from Facture, not from the per-row sums above.
            Money mTHTVA = new Money(this.Facture.TotalHTVA, this.Facture.Currency);
            Money mTTVA = new Money(this.Facture.TotalTVA, this.Facture.Currency);
            Money mT = new Money(this.Facture.Total, this.Facture.Currency);


            if (settings.Positions.ContainsKey("SubTotalHTVA"))
            {
                drawStringNoBreaks(mTHTVA.ToString(), settings.Positions["SubTotalHTVA"]);
            }
            if (settings.Positions.ContainsKey("SubTotalTVA"))
            {
                drawStringNoBreaks(mTTVA.ToString(), settings.Positions["SubTotalTVA"]);
            }
            if (settings.Positions.ContainsKey("Total"))
            {
                drawStringNoBreaks(mT.ToString(), settings.Positions["Total"]);
            }

            tf.Alignment = XParagraphAlignment.Left;

            // Add a random number to the OwnerPassword to be unique for each file
            var randomBytes = new byte[8];
            // Eight random bytes read as a UInt64 and appended in decimal make the owner password
            // differ for each file. No user password is set, so the PDF opens without one and the
            // permissions below apply.
            using (var random = RandomNumberGenerator.Create())
            {
                random.GetBytes(randomBytes);
            }
            var securitySettings = doc.SecuritySettings;

            // Setting one of the passwords automatically sets the security level to 
            // PdfDocumentSecurityLevel.Encrypted128Bit.
            securitySettings.OwnerPassword = "OWNER_PASSWORD_PREFIX"+BitConverter.ToUInt64(randomBytes, 0).ToString();

            // Restrict some rights.
            securitySettings.PermitAnnotations = false;
            // Assembly, content extraction, form filling and modification are refused; printing,
            // including full-quality printing, stays allowed.
            securitySettings.PermitAssembleDocument = false;
            securitySettings.PermitExtractContent = false;
            securitySettings.PermitFormsFill = false;
            securitySettings.PermitModifyDocument = false;
            securitySettings.PermitPrint = true;
            securitySettings.PermitFullQualityPrint = true;

            // Save the document...
            doc.Save(outputFilename);

        }

    }
}
