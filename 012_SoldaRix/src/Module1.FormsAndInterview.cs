/*
 * Converts native field type and subtype codes into editing descriptors, builds positioned WPF
 * controls whose fonts come from a native text style index, and forwards calls from native form,
 * painter and interview structures to other Module1 routines or to managed singletons. The control
 * factories place each element with Canvas.Left and Canvas.Top, so their results only take effect
 * once added to a Canvas; AdjustCoordinatesForTable can then rebase them onto a table origin. Most
 * pointer-taking methods either cast the pointer and hand it to another routine, copy eight bytes
 * between two buffers, or do nothing. The only shared state reached here is through the Instance()
 * singletons.
 */
using System;
using System.Runtime.InteropServices;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Wte.Service.Editing;

internal partial class Module1
{
    /// <summary>
    /// Maps a field's type and subtype to an input-editing rule, or returns null when no rule
    /// applies. The first switch returns early for types 0 to 3, 22 and 23. The second switch works
    /// on type - 4, so its case 0 means type 4, case 1 means type 5, and so on. Most types then
    /// pick a pattern by subtype. For example, type 4 with subtype 1 gives a Date descriptor with
    /// "~mm/dd/yyyy", and type 14 gives Numeric "2" whatever the subtype.
    /// </summary>
    internal static EditingDescriptor GetEditingDescriptor(byte type, byte subtype)
    {
        switch (type)
        {
            // These types return null at once, before any descriptor is built.
            case 0:
            case 1:
            case 2:
            case 3:
            case 22:
            case 23:
                return null;
        }
        // Stays null for any type/subtype pair that no case below assigns, such as type 4 with
        // subtype 18 or any type above 24.
        EditingDescriptor result = null;
        // The byte is promoted to int before subtracting, so the result cannot wrap around. Types
        // below 4 have already returned, so the result is never negative here.
        switch (type - 4)
        {
            // Type 4: full day-month-year date patterns. Some subtypes repeat a pattern; subtypes
            // 0 and 8 both give "~mm/dd/yy".
            case 0:
                switch (subtype)
                {
                    case 0:
                        result = new EditingDescriptor(EditingDescriptor.Type.Date, "~mm/dd/yy");
                        break;
                    case 1:
                        result = new EditingDescriptor(EditingDescriptor.Type.Date, "~mm/dd/yyyy");
                        break;
                    case 2:
                        result = new EditingDescriptor(EditingDescriptor.Type.Date, "~mmddyy");
                        break;
                    case 3:
                        result = new EditingDescriptor(EditingDescriptor.Type.Date, "mm/dd/yy");
                        break;
                    case 4:
                        result = new EditingDescriptor(EditingDescriptor.Type.Date, "~mm-dd-yy");
                        break;
                    case 5:
                        result = new EditingDescriptor(EditingDescriptor.Type.Date, "~mm.dd.yy");
                        break;
                    case 6:
                        result = new EditingDescriptor(EditingDescriptor.Type.Date, "~mm.dd.yyyy");
                        break;
                    case 7:
                        result = new EditingDescriptor(EditingDescriptor.Type.Date, "~ddmmyy");
                        break;
                    case 8:
                        result = new EditingDescriptor(EditingDescriptor.Type.Date, "~mm/dd/yy");
                        break;
                    case 9:
                        result = new EditingDescriptor(EditingDescriptor.Type.Date, "dd/mm/yy");
                        break;
                    case 10:
                        result = new EditingDescriptor(EditingDescriptor.Type.Date, "~dd-mm-yy");
                        break;
                    case 11:
                        result = new EditingDescriptor(EditingDescriptor.Type.Date, "dd.mm.yy");
                        break;
                    case 12:
                        result = new EditingDescriptor(EditingDescriptor.Type.Date, "dd.mm.yyyy");
                        break;
                    case 13:
                        result = new EditingDescriptor(EditingDescriptor.Type.Date, "~mmddyyyy");
                        break;
                    case 14:
                        result = new EditingDescriptor(EditingDescriptor.Type.Date, "mm/dd/yyyy");
                        break;
                    case 15:
                        result = new EditingDescriptor(EditingDescriptor.Type.Date, "~mm-dd-yyyy");
                        break;
                    case 16:
                        result = new EditingDescriptor(EditingDescriptor.Type.Date, "mm-dd-yy");
                        break;
                    case 17:
                        result = new EditingDescriptor(EditingDescriptor.Type.Date, "mm-dd-yyyy");
                        break;
                }
                break;
            // Type 5: month and day without a year. Subtypes 0 and 2 produce the same "mm/dd"
            // pattern.
            case 1:
                switch (subtype)
                {
                    case 0:
                        result = new EditingDescriptor(EditingDescriptor.Type.Date, "mm/dd");
                        break;
                    case 1:
                        result = new EditingDescriptor(EditingDescriptor.Type.Date, "~mm/dd");
                        break;
                    case 2:
                        result = new EditingDescriptor(EditingDescriptor.Type.Date, "mm/dd");
                        break;
                    case 3:
                        result = new EditingDescriptor(EditingDescriptor.Type.Date, "~dd.mm");
                        break;
                    case 4:
                        result = new EditingDescriptor(EditingDescriptor.Type.Date, "dd.mm");
                        break;
                    case 5:
                        result = new EditingDescriptor(EditingDescriptor.Type.Date, "~mm-dd");
                        break;
                    case 6:
                        result = new EditingDescriptor(EditingDescriptor.Type.Date, "mm-dd");
                        break;
                }
                break;
            // Type 6: month and year patterns with two- or four-digit years. Subtypes 0 and 3 both
            // give "mm/yy".
            case 2:
                switch (subtype)
                {
                    case 0:
                        result = new EditingDescriptor(EditingDescriptor.Type.Date, "mm/yy");
                        break;
                    case 1:
                        result = new EditingDescriptor(EditingDescriptor.Type.Date, "mmyy");
                        break;
                    case 2:
                        result = new EditingDescriptor(EditingDescriptor.Type.Date, "~mm/yy");
                        break;
                    case 3:
                        result = new EditingDescriptor(EditingDescriptor.Type.Date, "mm/yy");
                        break;
                    case 4:
                        result = new EditingDescriptor(EditingDescriptor.Type.Date, "mm.yy");
                        break;
                    case 5:
                        result = new EditingDescriptor(EditingDescriptor.Type.Date, "~mm.yy");
                        break;
                    case 6:
                        result = new EditingDescriptor(EditingDescriptor.Type.Date, "mmyyyy");
                        break;
                    case 7:
                        result = new EditingDescriptor(EditingDescriptor.Type.Date, "~mm/yyyy");
                        break;
                    case 8:
                        result = new EditingDescriptor(EditingDescriptor.Type.Date, "mm/yyyy");
                        break;
                    case 9:
                        result = new EditingDescriptor(EditingDescriptor.Type.Date, "mm.yyyy");
                        break;
                    case 10:
                        result = new EditingDescriptor(EditingDescriptor.Type.Date, "~mm.yyyy");
                        break;
                    case 11:
                        result = new EditingDescriptor(EditingDescriptor.Type.Date, "~mm-yyyy");
                        break;
                    case 12:
                        result = new EditingDescriptor(EditingDescriptor.Type.Date, "mm-yyyy");
                        break;
                }
                break;
            // Type 7: Character descriptors whose pattern is a regex-style character class
            // limiting which characters may be typed.
            case 3:
                switch (subtype)
                {
                    case 0:
                    case 8:
                    case 9:
                        // The range \x20 through \x7E covers printable ASCII from space to tilde.
                        // Subtypes 0, 8 and 9 share this pattern.
                        result = new EditingDescriptor(EditingDescriptor.Type.Character, "[\\x20-\\x7E]");
                        break;
                    case 1:
                        result = new EditingDescriptor(EditingDescriptor.Type.Character, "[a-zA-Z\\x20]");
                        break;
                    case 2:
                        // Allows digits, uppercase letters, space and the ASCII punctuation
                        // ranges, but no lowercase letters.
                        result = new EditingDescriptor(EditingDescriptor.Type.Character, "[0-9A-Z\\x20\\x21-\\x2F\\x3A-\\x40\\x5B-\\x60\\x7B-\\x7E]");
                        break;
                    case 3:
                        result = new EditingDescriptor(EditingDescriptor.Type.Character, "[A-Z\\x20]");
                        break;
                    case 4:
                        result = new EditingDescriptor(EditingDescriptor.Type.Character, "[0-9A-Z\\x20]");
                        break;
                    case 5:
                        result = new EditingDescriptor(EditingDescriptor.Type.Character, "[a-zA-Z]");
                        break;
                    case 6:
                        result = new EditingDescriptor(EditingDescriptor.Type.Character, "[A-Z]");
                        break;
                    case 7:
                        result = new EditingDescriptor(EditingDescriptor.Type.Character, "[0-9]");
                        break;
                }
                break;
            // Type 8: nine-digit patterns grouped 3-2-4 under the SSN descriptor type. Subtypes 3
            // to 5 repeat the groupings of 0 to 2 without the leading tilde.
            case 4:
                switch (subtype)
                {
                    case 0:
                        result = new EditingDescriptor(EditingDescriptor.Type.SSN, "~###-##-####");
                        break;
                    case 1:
                        result = new EditingDescriptor(EditingDescriptor.Type.SSN, "~###/##/####");
                        break;
                    case 2:
                        result = new EditingDescriptor(EditingDescriptor.Type.SSN, "~#########");
                        break;
                    case 3:
                        result = new EditingDescriptor(EditingDescriptor.Type.SSN, "###-##-####");
                        break;
                    case 4:
                        result = new EditingDescriptor(EditingDescriptor.Type.SSN, "###/##/####");
                        break;
                    case 5:
                        result = new EditingDescriptor(EditingDescriptor.Type.SSN, "#########");
                        break;
                }
                break;
            // Type 9: nine digits grouped 2-7. Subtype 2 gives the same ungrouped "~#########" as
            // type 8, subtype 2.
            case 5:
                switch (subtype)
                {
                    case 0:
                        result = new EditingDescriptor(EditingDescriptor.Type.SSN, "~##-#######");
                        break;
                    case 1:
                        result = new EditingDescriptor(EditingDescriptor.Type.SSN, "~##/#######");
                        break;
                    case 2:
                        result = new EditingDescriptor(EditingDescriptor.Type.SSN, "~#########");
                        break;
                    case 3:
                        result = new EditingDescriptor(EditingDescriptor.Type.SSN, "##-#######");
                        break;
                }
                break;
            // Type 10 ignores the subtype and always yields Numeric "0:.".
            case 6:
                result = new EditingDescriptor(EditingDescriptor.Type.Numeric, "0:.");
                break;
            // Type 11: subtypes 0 and 1 give "2" and "2:,". Any other subtype leaves the result
            // null.
            case 7:
                switch (subtype)
                {
                    case 0:
                        result = new EditingDescriptor(EditingDescriptor.Type.Numeric, "2");
                        break;
                    case 1:
                        result = new EditingDescriptor(EditingDescriptor.Type.Numeric, "2:,");
                        break;
                }
                break;
            // Type 12: three variants of the "0" numeric pattern, chosen by subtype.
            case 8:
                switch (subtype)
                {
                    case 0:
                        result = new EditingDescriptor(EditingDescriptor.Type.Numeric, "0");
                        break;
                    case 1:
                        result = new EditingDescriptor(EditingDescriptor.Type.Numeric, "0:,");
                        break;
                    case 2:
                        result = new EditingDescriptor(EditingDescriptor.Type.Numeric, "0:.,");
                        break;
                }
                break;
            // Types 13 to 17 (except 18) ignore the subtype. Each maps to a single-digit Numeric
            // pattern that is three lower than the type: 13 gives "1" and 17 gives "5".
            case 9:
                result = new EditingDescriptor(EditingDescriptor.Type.Numeric, "1");
                break;
            case 10:
                result = new EditingDescriptor(EditingDescriptor.Type.Numeric, "2");
                break;
            case 11:
                result = new EditingDescriptor(EditingDescriptor.Type.Numeric, "3");
                break;
            case 12:
                result = new EditingDescriptor(EditingDescriptor.Type.Numeric, "4");
                break;
            case 13:
                result = new EditingDescriptor(EditingDescriptor.Type.Numeric, "5");
                break;
            // Type 18 is the only one of the single-digit numeric types that checks the subtype.
            // Subtype 1 appends ":0" to its "6".
            case 14:
                switch (subtype)
                {
                    case 0:
                        result = new EditingDescriptor(EditingDescriptor.Type.Numeric, "6");
                        break;
                    case 1:
                        result = new EditingDescriptor(EditingDescriptor.Type.Numeric, "6:0");
                        break;
                }
                break;
            // Types 19 and 20 map to "7" and "8" regardless of subtype.
            case 15:
                result = new EditingDescriptor(EditingDescriptor.Type.Numeric, "7");
                break;
            case 16:
                result = new EditingDescriptor(EditingDescriptor.Type.Numeric, "8");
                break;
            // Type 21 mixes descriptor kinds by subtype. Subtype 3 is a Date with a bare "yyyy",
            // the others are SSN-typed digit groupings, and subtype 0 is not listed, so it returns
            // null.
            case 17:
                switch (subtype)
                {
                    case 1:
                        result = new EditingDescriptor(EditingDescriptor.Type.SSN, "#####-####");
                        break;
                    case 2:
                        result = new EditingDescriptor(EditingDescriptor.Type.SSN, "(###) ###-####");
                        break;
                    case 3:
                        result = new EditingDescriptor(EditingDescriptor.Type.Date, "yyyy");
                        break;
                    case 4:
                        result = new EditingDescriptor(EditingDescriptor.Type.SSN, "#########");
                        break;
                    case 5:
                        result = new EditingDescriptor(EditingDescriptor.Type.SSN, "(###) #######");
                        break;
                }
                break;
            // These labels correspond to types 22 and 23, which the first switch already returned
            // for, so result stays null.
            case 18:
            case 19:
                break;
            // Type 24: EditDetermined descriptors whose pattern string is picked by subtype 0, 1
            // or 2.
            case 20:
                switch (subtype)
                {
                    case 0:
                        result = new EditingDescriptor(EditingDescriptor.Type.EditDetermined, "");
                        break;
                    case 1:
                        result = new EditingDescriptor(EditingDescriptor.Type.EditDetermined, "-");
                        break;
                    case 2:
                        result = new EditingDescriptor(EditingDescriptor.Type.EditDetermined, " ");
                        break;
                }
                break;
        }
        return result;
    }

    /// <summary>
    /// Reinterprets the field-width pointer as zIFrmNAtt* and passes it to hyj. No conversion
    /// happens, so hyj reads the same memory through the other struct's layout.
    /// </summary>
    internal static unsafe void ApplyFieldWidth(zIFieldWidth* b)
    {
        Module1.hyj((zIFrmNAtt*)b);
    }

    /// <summary>
    /// Shifts an element left by tableX and up by tableY so its position becomes relative to a
    /// table's origin. For example, Canvas.Left 150 with tableX 100 becomes 50.
    /// </summary>
    internal static void AdjustCoordinatesForTable(System.Windows.UIElement newObject, int tableX, int tableY)
    {
        // A Line is positioned by its endpoint coordinates rather than by Canvas attached
        // properties, so its four endpoints are shifted and the method returns early. The check is
        // for the exact type, not for derived types.
        if (newObject.GetType() == typeof(System.Windows.Shapes.Line))
        {
            System.Windows.Shapes.Line line = (System.Windows.Shapes.Line)newObject;
            line.X1 -= (double)tableX;
            line.X2 -= (double)tableX;
            line.Y1 -= (double)tableY;
            line.Y2 -= (double)tableY;
            return;
        }
        // For other elements, the current Canvas.Left and Canvas.Top are read and then rewritten.
        // If either was never set, WPF returns NaN, and the result stays NaN after the
        // subtraction.
        double x = System.Windows.Controls.Canvas.GetLeft(newObject);
        double y = System.Windows.Controls.Canvas.GetTop(newObject) - (double)tableY;
        System.Windows.Controls.Canvas.SetLeft(newObject, x - (double)tableX);
        System.Windows.Controls.Canvas.SetTop(newObject, y);
    }

    internal static System.Windows.Controls.CheckBox CreateWpfCheckbox(int x, int y, int width, int height, [MarshalAs(UnmanagedType.U1)] bool @checked)
    {
        System.Windows.Controls.CheckBox result = new System.Windows.Controls.CheckBox();
        // The side is the smaller of width and height, so the box always fits the cell.
        result.Width = (double)((width < height) ? width : height);
        result.Height = (double)((width < height) ? width : height);
        // Half the leftover space on each axis centers the square, with odd remainders rounded
        // down by the shift. For example, width 20 and height 12 give side 12, horizontal offset
        // (20-12)>>1 = 4 and vertical offset 0. Math.Max keeps the offsets at zero or above.
        int num = Math.Max((int)(width - (int)result.Width) >> 1, 0);
        int num2 = Math.Max((int)(height - (int)result.Height) >> 1, 0);
        System.Windows.Controls.Canvas.SetLeft(result, (double)(num + x));
        System.Windows.Controls.Canvas.SetTop(result, (double)(num2 + y));
        result.IsChecked = new bool?(@checked);
        return result;
    }

    /// <summary>
    /// Builds a combo box at the given Canvas position and size, with optional initial text and a
    /// font taken from the style. The name "PickList" is fixed for every combo box made here.
    /// </summary>
    internal static unsafe System.Windows.Controls.ComboBox CreateWpfComboBox(int x, int y, int width, int height, sbyte* valueString, zTextStyleIndex* theStyle)
    {
        System.Windows.Controls.ComboBox result = new System.Windows.Controls.ComboBox();
        System.Windows.Controls.Canvas.SetLeft(result, (double)x);
        System.Windows.Controls.Canvas.SetTop(result, (double)y);
        result.Width = (double)width;
        result.Height = (double)height;
        result.Name = "PickList";
        // A null valueString leaves Text at its default. Otherwise new string(sbyte*) reads bytes
        // up to the first zero byte, using the platform's default ANSI code page.
        if (valueString != null)
        {
            result.Text = new string(valueString);
        }
        Module1.hxm(theStyle);
        // hxm turns the style pointer into a font index, and each FontIndexTo* helper resolves one
        // font property from that index.
        System.Windows.Media.FontFamily fontFamily = Module1.FontIndexToFontFamily(Module1.hxm(theStyle));
        double fontSize = Module1.FontIndexToFontSize(Module1.hxm(theStyle));
        bool italic = Module1.FontIndexToFontItalic(Module1.hxm(theStyle));
        int weight = Module1.FontIndexToFontWeight(Module1.hxm(theStyle));
        result.FontFamily = fontFamily;
        result.FontSize = fontSize;
        // FromOpenTypeWeight accepts weights 1 to 999 and throws for values outside that range.
        result.FontWeight = System.Windows.FontWeight.FromOpenTypeWeight(weight);
        // Italic is only ever switched on. When the flag is false, the control keeps its default
        // font style.
        if (italic)
        {
            result.FontStyle = System.Windows.FontStyles.Italic;
        }
        return result;
    }

    /// <summary>
    /// Builds the custom text box used for data entry, with position, size, optional text, font and
    /// the link and auto-size flags. The text goes into InternalTextBox rather than onto the
    /// wrapper control.
    /// </summary>
    internal static unsafe Intuit.Dalvevik.Map.UI.Wpf.AdornedTextBox CreateWpfTextbox(int x, int y, int width, int height, sbyte* valueString, zTextStyleIndex* theStyle, byte fieldType, [MarshalAs(UnmanagedType.U1)] bool fitText)
    {
        Intuit.Dalvevik.Map.UI.Wpf.AdornedTextBox result = new Intuit.Dalvevik.Map.UI.Wpf.AdornedTextBox();
        System.Windows.Controls.Canvas.SetLeft(result, (double)x);
        System.Windows.Controls.Canvas.SetTop(result, (double)y);
        result.Width = (double)width;
        result.Height = (double)height;
        if (valueString != null)
        {
            result.InternalTextBox.Text = new string(valueString);
        }
        // Field type 22 marks the box as a link field; GetEditingDescriptor returns null for that
        // same type.
        result.IsLinkField = (fieldType == 22);
        Module1.hxm(theStyle);
        System.Windows.Media.FontFamily fontFamily = Module1.FontIndexToFontFamily(Module1.hxm(theStyle));
        double fontSize = Module1.FontIndexToFontSize(Module1.hxm(theStyle));
        bool italic = Module1.FontIndexToFontItalic(Module1.hxm(theStyle));
        int weight = Module1.FontIndexToFontWeight(Module1.hxm(theStyle));
        result.FontFamily = fontFamily;
        result.FontSize = fontSize;
        result.FontWeight = System.Windows.FontWeight.FromOpenTypeWeight(weight);
        if (italic)
        {
            result.FontStyle = System.Windows.FontStyles.Italic;
        }
        // AutoSizeFont is set only when fitText is true. Otherwise the control's own default is
        // left in place.
        if (fitText)
        {
            result.AutoSizeFont = true;
        }
        return result;
    }

    /// <summary>
    /// Builds a button whose label depends on the subtype: 1 gives "Explain", and anything else
    /// gives "QuickZoom". The height is capped at min(width, height) while the width stays full, so
    /// a 90x20 cell gives a 90x20 button and a 10x20 cell gives a 10x10 one.
    /// </summary>
    internal static unsafe System.Windows.Controls.Button CreateWpfButton(int x, int y, int width, int height, zTextStyleIndex* theStyle, byte fieldSubType)
    {
        System.Windows.Controls.Button result = new System.Windows.Controls.Button();
        System.Windows.Controls.Canvas.SetLeft(result, (double)x);
        System.Windows.Controls.Canvas.SetTop(result, (double)y);
        string content;
        if (fieldSubType == 1)
        {
            content = "Explain";
        }
        else
        {
            content = "QuickZoom";
        }
        result.Content = content;
        int num = (width < height) ? width : height;
        result.Height = (double)num;
        result.Width = (double)width;
        Module1.hxm(theStyle);
        Module1.FontIndexToFontFamily(Module1.hxm(theStyle));
        Module1.FontIndexToFontSize(Module1.hxm(theStyle));
        // The Name is "QuickZoom" even when the label reads "Explain", so code that looks buttons
        // up by name finds both kinds.
        result.Name = "QuickZoom";
        return result;
    }

    /// <summary>
    /// Writes one error-level log entry describing a control that could not be created, with the
    /// caller's file, function and line appended as a location string.
    /// </summary>
    internal static void LogControlCreationError(string messagePrefix, string formAddress, int elementIndex, int fieldIndex, byte fieldType, byte fieldSubType, string fileName, string functionName, int lineNumber)
    {
        string arg = string.Format("File={0} Func={1} Line={2}", fileName, functionName, lineNumber);
        // The message lists FieldIndex before ElementIndex, the reverse of the parameter order. A
        // typical entry reads "prefix. Info: FormAddress=<addr>, FieldIndex=<3>, ElementIndex=<1>,
        // FieldType=<4>, FieldSubType=<0>. Location: File=f Func=g Line=10".
        string message = string.Format("{0}. Info: FormAddress=<{1}>, FieldIndex=<{2}>, ElementIndex=<{3}>, FieldType=<{4}>, FieldSubType=<{5}>. Location: {6}", new object[]
        {
            messagePrefix,
            formAddress,
            fieldIndex,
            elementIndex,
            fieldType,
            fieldSubType,
            arg
        });
        Logger.Instance().Error(message);
    }

    /// <summary>
    /// Always returns 0 and never reads from b.
    /// </summary>
    internal static unsafe short ReadPainterOffset(FormPainter* b)
    {
        return 0;
    }

    /// <summary>
    /// Does nothing; neither b nor bPortrait is stored.
    /// </summary>
    internal static unsafe void SetPainterOffset(FormPainter* b, short bPortrait)
    {
    }

    /// <summary>
    /// Returns 0 for every painter and attribute combination.
    /// </summary>
    internal static unsafe uint GetPainterValue(FormPainter* b, ushort FormValueAttribute, byte ValueAttribute)
    {
        return 0u;
    }

    /// <summary>
    /// Copies the first eight bytes of b into c and returns c so the call can be used as an
    /// expression. Neither pointer is checked for null.
    /// </summary>
    internal static unsafe std.pj* CopyStateToBuffer(std.pk* b, std.pj* c)
    {
        *(long*)c = *(long*)b;
        return c;
    }

    /// <summary>
    /// Hands the state pointer to fwm unchanged.
    /// </summary>
    internal static unsafe void DisposeStateValue(std.pk* b)
    {
        Module1.fwm(b);
    }

    /// <summary>
    /// Reinterprets the value as a zpString* and passes it to ReleaseString.
    /// </summary>
    internal static unsafe void ReleaseStringValue(std.pr* b)
    {
        Module1.ReleaseString((zpString*)b);
    }

    /// <summary>
    /// Passes the packed value to fwv unchanged.
    /// </summary>
    internal static unsafe void ResetPackedValue(std.ps* b)
    {
        Module1.fwv(b);
    }

    /// <summary>
    /// Same eight-byte copy as CopyStateToBuffer, but between the packed-value types.
    /// </summary>
    internal static unsafe std.pq* CopyPackedValue(std.ps* b, std.pq* c)
    {
        *(long*)c = *(long*)b;
        return c;
    }

    /// <summary>
    /// The native events pointer is ignored; the call goes straight to the forms singleton.
    /// </summary>
    internal static unsafe void RaiseCloseAllForms(FormsEvents* b)
    {
        SoldaRix.FormsImpl.Instance().FireCloseAllOpenedForms();
    }

    /// <summary>
    /// The native events pointer is ignored; the call asks the forms singleton to fire its
    /// refresh-errors event.
    /// </summary>
    internal static unsafe void RaiseRefreshFormErrors(FormsEvents* b)
    {
        SoldaRix.FormsImpl.Instance().FireRefreshFormErrors();
    }

    /// <summary>
    /// Empty body, so calling it has no effect on b.
    /// </summary>
    internal static unsafe void ReleaseMrHandle(Dot.mr* b)
    {
    }

    /// <summary>
    /// Empty body, so calling it has no effect on b.
    /// </summary>
    internal static unsafe void ReleaseTraitsPvHandle(Dot.Traits.pv* b)
    {
    }

    /// <summary>
    /// Empty body, so calling it has no effect on b.
    /// </summary>
    internal static unsafe void ReleaseThreadingJhHandle(Dot.Threading.jh* b)
    {
    }

    /// <summary>
    /// Empty body, so calling it has no effect on b.
    /// </summary>
    internal static unsafe void ReleaseJiHandle(Dot.ji* b)
    {
    }

    /// <summary>
    /// Returns the same pointer it receives, without copying anything.
    /// </summary>
    internal static unsafe GenericButtonActions* PassThroughButtonActions(GenericButtonActions* b)
    {
        return b;
    }

    /// <summary>
    /// Empty body, so the button actions behind b are untouched.
    /// </summary>
    internal static unsafe void ReleaseButtonActions(GenericButtonActions* b)
    {
    }

    /// <summary>
    /// Reads the device context through hzm after reinterpreting the hybrid painter as a
    /// zwPainter*.
    /// </summary>
    internal static unsafe CDC* GetPainterDc(HybridFormPainter* b)
    {
        return Module1.hzm((zwPainter*)b);
    }

    /// <summary>
    /// Stores newDc through hzl, then reads it back through hzm, so the caller gets whatever hzm
    /// reports after the store rather than newDc itself.
    /// </summary>
    internal static unsafe CDC* SetPainterDc(HybridFormPainter* b, CDC* newDc)
    {
        Module1.hzl((zwPainter*)b, newDc);
        return Module1.hzm((zwPainter*)b);
    }

    /// <summary>
    /// Empty body, so the hybrid painter's memory is untouched.
    /// </summary>
    internal static unsafe void FreeHybridPainter(HybridFormPainter* b)
    {
    }

    /// <summary>
    /// Empty body, so the hybrid painter's state is untouched.
    /// </summary>
    internal static unsafe void ResetHybridPainter(HybridFormPainter* b)
    {
    }

    /// <summary>
    /// The bool result is marshalled back to native code as one byte. The lookup pointer is
    /// ignored, and the result comes from the static ValuationRetrievalDelegate, which throws
    /// NullReferenceException if it was never assigned.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool RetrieveValuation(zimDeductionLookup* b)
    {
        return ManagedFacade.DeductionsValuationImpl.ValuationRetrievalDelegate();
    }

    /// <summary>
    /// Passes the entry to gbg unchanged.
    /// </summary>
    internal static unsafe void DisposeQhEntry(std.qh* b)
    {
        Module1.gbg(b);
    }

    /// <summary>
    /// Passes the entry to gbi unchanged.
    /// </summary>
    internal static unsafe void DisposeQiEntry(std.qi* b)
    {
        Module1.gbi(b);
    }

    /// <summary>
    /// Maps a numeric button type onto an interview button style. Types 5 through 9 all collapse to
    /// QuickZoom, and 0, negative values and anything above 13 fall back to Default.
    /// </summary>
    internal static void ApplyButtonStyle(Intuit.Dalvevik.Wte.Service.Interview.Screens.Button b, int buttonType)
    {
        switch (buttonType)
        {
            case 1:
                b.Style = Intuit.Dalvevik.Wte.Service.Interview.Screens.ButtonStyle.BackOnly;
                return;
            case 2:
                b.Style = Intuit.Dalvevik.Wte.Service.Interview.Screens.ButtonStyle.ExplainOnly;
                return;
            case 3:
                b.Style = Intuit.Dalvevik.Wte.Service.Interview.Screens.ButtonStyle.HelpOnly;
                return;
            case 4:
                b.Style = Intuit.Dalvevik.Wte.Service.Interview.Screens.ButtonStyle.PrintOnly;
                return;
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
                b.Style = Intuit.Dalvevik.Wte.Service.Interview.Screens.ButtonStyle.QuickZoom;
                return;
            case 10:
                b.Style = Intuit.Dalvevik.Wte.Service.Interview.Screens.ButtonStyle.Spell;
                return;
            case 11:
                b.Style = Intuit.Dalvevik.Wte.Service.Interview.Screens.ButtonStyle.Whatif;
                return;
            case 12:
                b.Style = Intuit.Dalvevik.Wte.Service.Interview.Screens.ButtonStyle.HomePageOnly;
                return;
            case 13:
                b.Style = Intuit.Dalvevik.Wte.Service.Interview.Screens.ButtonStyle.RelatedLinksOnly;
                return;
            default:
                b.Style = Intuit.Dalvevik.Wte.Service.Interview.Screens.ButtonStyle.Default;
                return;
        }
    }

    /// <summary>
    /// Reinterprets the pick-list entry part as its zctAttVarListPartBase base and passes it to
    /// hnn.
    /// </summary>
    internal static unsafe void ReleasePickListEntryPart(zctAttPickListEntryPart* b)
    {
        Module1.hnn((zctAttVarListPartBase*)b);
    }

    /// <summary>
    /// Passes the entry to gfa unchanged.
    /// </summary>
    internal static unsafe void DisposeQlEntry(std.ql* b)
    {
        Module1.gfa(b);
    }

    /// <summary>
    /// Copies the first eight bytes of b into c and returns c, the same way as the other Copy*
    /// helpers.
    /// </summary>
    internal static unsafe std.ia* CopyIaValue(std.ib* b, std.ia* c)
    {
        *(long*)c = *(long*)b;
        return c;
    }

    /// <summary>
    /// Calls Interview.Instance() and discards the result, so whatever that call does is the
    /// method's only effect. The events pointer is ignored.
    /// </summary>
    internal static unsafe void EnsureInterviewInstance(InterviewEvents* b)
    {
        SoldaRix.Interview.Instance();
    }

    /// <summary>
    /// Like the other interview forwarders below, ignores the events pointer and calls the matching
    /// method on the Interview singleton.
    /// </summary>
    internal static unsafe void RaiseDestroyView(InterviewEvents* b)
    {
        SoldaRix.Interview.Instance().FireDestroyView();
    }

    /// <summary>
    /// Both title strings are passed on as native pointers, without any conversion.
    /// </summary>
    internal static unsafe void RaiseInterviewNavigation(InterviewEvents* b, zpString* dialogTitle, zpString* genericDialogTitle)
    {
        SoldaRix.Interview.Instance().FireInterviewNavigation(dialogTitle, genericDialogTitle);
    }

    /// <summary>
    /// The dialog info pointer and the force-display flag (marshalled as one byte) are passed
    /// through unchanged.
    /// </summary>
    internal static unsafe void CreateInterviewControls(InterviewEvents* b, zinDialogInfo* pDialogInfo, [MarshalAs(UnmanagedType.U1)] bool bForceRequiredFormDisplay)
    {
        SoldaRix.Interview.Instance().CreateManagedInterviewControls(pDialogInfo, bForceRequiredFormDisplay);
    }

    /// <summary>
    /// Forwards the request to tear down the managed interview controls to the Interview singleton.
    /// </summary>
    internal static unsafe void DestroyInterviewControls(InterviewEvents* b)
    {
        SoldaRix.Interview.Instance().DestroyManagedInterviewControls();
    }

    /// <summary>
    /// The form name reaches the singleton still as a native sbyte pointer.
    /// </summary>
    internal static unsafe void RaiseUpdateValues(InterviewEvents* b, sbyte* formName)
    {
        SoldaRix.Interview.Instance().FireUpdateValues(formName);
    }

    /// <summary>
    /// Returns whatever native control pointer the singleton finds for controlId, as is.
    /// </summary>
    internal static unsafe zinControlBase* FindPrintControl(InterviewEvents* b, int controlId)
    {
        return SoldaRix.Interview.Instance().GetPrintControlById(controlId);
    }

    /// <summary>
    /// Empty body, so calling it has no effect on b.
    /// </summary>
    internal static unsafe void ReleaseJjHandle(Dot.jj* b)
    {
    }

    /// <summary>
    /// Empty body, so calling it has no effect on b.
    /// </summary>
    internal static unsafe void ReleaseTraitsQmHandle(Dot.Traits.qm* b)
    {
    }

    /// <summary>
    /// Empty body, so calling it has no effect on b.
    /// </summary>
    internal static unsafe void ReleaseThreadingJkHandle(Dot.Threading.jk* b)
    {
    }

    /// <summary>
    /// Empty body, so calling it has no effect on b.
    /// </summary>
    internal static unsafe void ReleaseJlHandle(Dot.jl* b)
    {
    }

    /// <summary>
    /// Reinterprets the iterator pointer as ExceptionProperty* and passes it to ete.
    /// </summary>
    internal static unsafe void ReleaseKeyedIterator(Intuit.Dalvevik.Pta.ComponentFrameworkException.keyed_const_iterator* b)
    {
        Module1.ete((Intuit.Dalvevik.Pta.ExceptionProperty*)b);
    }

    /// <summary>
    /// Empty body, so the tracer is left untouched.
    /// </summary>
    internal static unsafe void ReleaseTracer(Tracer* b)
    {
    }

    /// <summary>
    /// Reinterprets MatchValues as MappingConstraint.Exists* before passing it to ghz.
    /// </summary>
    internal static unsafe void ReleaseMatchValues(tke.MappingConstraint.MatchValues* b)
    {
        Module1.ghz((tke.MappingConstraint.Exists*)b);
    }

    /// <summary>
    /// Reinterprets the value transform as MappingCommonBase* and passes it to ghx.
    /// </summary>
    internal static unsafe void ReleaseValueTransform(tke.ValueTransform* b)
    {
        Module1.ghx((tke.MappingCommonBase*)b);
    }

    /// <summary>
    /// Both this method and ReleaseMapping pass their pointer to gie, cast to MappingBase*.
    /// </summary>
    internal static unsafe void ReleaseConcreteMapping(tke.ConcreteMappingBase* b)
    {
        Module1.gie((tke.MappingBase*)b);
    }

    /// <summary>
    /// Same path as ReleaseConcreteMapping, starting from a Mapping pointer.
    /// </summary>
    internal static unsafe void ReleaseMapping(tke.Mapping* b)
    {
        Module1.gie((tke.MappingBase*)b);
    }

    /// <summary>
    /// Empty body, so the context is left untouched.
    /// </summary>
    internal static unsafe void ReleaseTpsContext(tke.ITpsContext* b)
    {
    }

    /// <summary>
    /// Passes the formatter to ifo reinterpreted as a pugi xml_document*, so ifo reads the
    /// formatter's memory through the document layout.
    /// </summary>
    internal static unsafe void FormatErrorList(tps.ErrorListFormatter* b)
    {
        ifo((pugi.xml_document*)b);
    }

    /// <summary>
    /// Only bReset is forwarded; the calculations-done pointer is not used.
    /// </summary>
    internal static unsafe void SendRefundMonitorReset(ztfCalculationsDone* b, short bReset)
    {
        Module1.GatherAndSendToRefundMonitor(bReset);
    }
}
