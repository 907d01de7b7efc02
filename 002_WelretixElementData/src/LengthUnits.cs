/*
 * Defines a fixed set of length units, each holding display abbreviations for one, two and three
 * dimensions, a millimetre conversion factor and a rounding precision, and converts, formats and
 * parses values in them. Conversion always passes through millimetres: a value is multiplied by
 * the source unit's factor and divided by the target's. Static arrays group the units.
 * InitialiseUnitList and SetUnitList change which array AvailableUnits points at, so what FromName
 * returns depends on which of them ran last. Format dispatches on the unit name and sends feet and
 * inches with FractionalDisplay on to FormatFeet and formatInch, which write feet-inch and
 * 64ths-of-an-inch text. ValidateInput and ConvertFromFeetInch read such text back.
 */
namespace Welretix.ElementData
{
    using Welretix.ElementData.Attributes;
    using System;
    using System.Globalization;
    using System.IO;
    using System.Text;
    using System.Xml.Serialization;
    using System.Linq;

    public class LengthUnits
    {
        #region Variables
        /// <summary>
        /// The fifth constructor argument is how many millimetres make one unit, e.g. Feet is 12 ×
        /// 25.4 = 304.8, and the sixth is the number of decimals Format rounds to. Characters 178
        /// and 179 append superscript two and three for the area and volume abbreviations.
        /// </summary>
        public static LengthUnits Microns = new LengthUnits("Microns", "\u03BCm", "\u03BCm" + Convert.ToChar(178) , "\u03BCm" + Convert.ToChar(179), 0.001, 0);
        public static LengthUnits Millimetres = new LengthUnits("Millimetres", "mm", "mm" + Convert.ToChar(178), "mm" + Convert.ToChar(179), 1, 0);
        public static LengthUnits Feet = new LengthUnits("Feet", "ft", "ft" + Convert.ToChar(178), "ft" + Convert.ToChar(179), 12 * 25.4, 5);
        /// <summary>
        /// Its name is the singular "Yard", and that is the string FromName and the switch in
        /// Format have to match.
        /// </summary>
        public static LengthUnits Yards = new LengthUnits("Yard", "yd", "yd" + Convert.ToChar(178), "yd" + Convert.ToChar(179), 36 * 25.4, 1);
        /// <summary>
        /// The one-dimensional abbreviation is a double quote, while the area and volume
        /// abbreviations use "in".
        /// </summary>
        public static LengthUnits Inches = new LengthUnits("Inches", "\"", "in" + Convert.ToChar(178), "in" + Convert.ToChar(179), 25.4, 5);
        public static LengthUnits Thou = new LengthUnits("Thou", "th", "th" + Convert.ToChar(178), "th" + Convert.ToChar(179), 0.0254, 2);
        public static LengthUnits Metres = new LengthUnits("Metres", "m", "m" + Convert.ToChar(178), "m" + Convert.ToChar(179), 1000, 2);
        public static LengthUnits Centimeters = new LengthUnits("Centimeters", "cm", "cm" + Convert.ToChar(178), "cm" + Convert.ToChar(179), 10, 0);
        public static LengthUnits Kilometres = new LengthUnits("Kilometres", "Km", "Km²" , "Km" + Convert.ToChar(179), 1000000, 2);
        /// <summary>
        /// The factor is 1609.344 metres per mile expressed in millimetres, 1,609,344.
        /// </summary>
        public static LengthUnits Miles = new LengthUnits("Miles", "M", "M²" , "M" + Convert.ToChar(179), 1609.344 * 1000, 2);

        /// <summary>
        /// These arrays come after the unit fields because static initialisers run in textual
        /// order. If they were moved above those fields they would hold nulls. AllUnits starts with
        /// the same four units as AvailableUnits, but as a separate array.
        /// </summary>
        public static LengthUnits[] AllUnits = new LengthUnits[]
                                               {
                                                   Millimetres,
                                                   Feet,
                                                   Inches,
                                                   Metres
                                               };

        public static LengthUnits[] AvailableUnits = new LengthUnits[]
                                               {
                                                   Millimetres,
                                                   Feet,
                                                   Inches,
                                                   Metres
                                               };
        /// <summary>
        /// These are the groups SetUnitList switches AvailableUnits to, so their last entries,
        /// Miles and Kilometres, are what FromName falls back to.
        /// </summary>
        public static LengthUnits[] ImperialUnits = new LengthUnits[]
                                               {
                                                   Feet,
                                                   Inches,
                                                   Yards,
                                                   Thou,
                                                   Miles
                                               };
        public static LengthUnits[] MetricUnits = new LengthUnits[]
                                               {
                                                   Microns,
                                                   Millimetres,
                                                   Centimeters,
                                                   Metres,
                                                   Kilometres
                                               };
        #endregion
        /// <summary>
        /// Rebuilds AllUnits for the given mode: DALVOLIO keeps the four-unit list and any other
        /// mode gets all ten units. AvailableUnits is then pointed at that same array object, which
        /// replaces whatever an earlier SetUnitList call chose.
        /// </summary>
        public static void InitialiseUnitList(eOperationMode mode)
        {
            if (mode == eOperationMode.DALVOLIO)
            {
                AllUnits = new LengthUnits[] { Millimetres, Feet, Inches, Metres };
            }
            else
            {
                AllUnits = new LengthUnits[]
                               {   
                                   Microns,
                                   Millimetres,
                                   Feet,
                                   Inches,
                                   Centimeters,
                                   Metres,
                                   Kilometres,
                                   Miles,
                                   Yards,
                                   Thou
                               };
            }

            AvailableUnits = AllUnits;   
        }

        /// <summary>
        /// Points AvailableUnits at the shared ImperialUnits or MetricUnits array without copying
        /// it. AllUnits is left unchanged, and later FromName lookups only see the chosen group.
        /// </summary>
        public static void SetUnitList(bool imperial)
        {
            if (imperial)
            {
                AvailableUnits = ImperialUnits;
            }
            else
            {
                AvailableUnits = MetricUnits;
            }
        }
        #region Properties
        private string m_name;
        public string Name
        {
            get { return m_name; }
        }

        private string m_abbrev;
        public string Abbreviation
        {
            get { return m_abbrev; }
        }

        private string m_areaAbbrev;
        public string AreaAbbreviation
        {
            get { return m_areaAbbrev; }
        }

        private string m_volAbbrev;
        public string VolumeAbbreviation
        {
            get { return m_volAbbrev; }
        }

        /// <summary>
        /// Millimetres per one unit. Every conversion method multiplies or divides by it, and
        /// squares it for areas.
        /// </summary>
        private double m_toMMFactor;

        /// <summary>
        /// Sets the decimal places Format rounds to and the most digits ValidateInput accepts after
        /// the decimal separator. Math.Round needs it to be within 0 to 15.
        /// </summary>
        private int m_precision;
        public int Precision
        {
            get
            {
                return m_precision;
            }
            set
            {
                m_precision = value;
            }
        }

        /// <summary>
        /// Only Feet and Inches read this flag. When it is set, Format writes feet-inch or
        /// fractional-inch text instead of a rounded decimal.
        /// </summary>
        private bool m_fractionalDisplay;
        public bool FractionalDisplay
        {
            get
            {
                return m_fractionalDisplay;
            }
            set
            {
                m_fractionalDisplay = value;
            }
        }

        #endregion
        #region Public Methods
        /// <summary>
        /// Leaves every field at its default: null names, zero factor and precision, and fractional
        /// display off.
        /// </summary>
        public LengthUnits()
        {
        }

        /// <summary>
        /// Matches the name case-insensitively against AvailableUnits only, not AllUnits. An
        /// unknown name returns the last available unit instead of failing, e.g. "Furlongs" after
        /// SetUnitList(true) returns Miles. It throws only when AvailableUnits is empty.
        /// </summary>
        public static LengthUnits FromName(string name)
        {
            foreach (LengthUnits lengthUnits in AvailableUnits)
            {
                if (lengthUnits.Name.ToLower() == name.ToLower()) return lengthUnits;
            }

            if(AvailableUnits.Length > 0)
            {
                return AvailableUnits[AvailableUnits.Length - 1];
            }
            else
            {
                throw new InvalidDataException("Cannot work out the right type of length units from saved data");
            }
        }

        /// <summary>
        /// Picks the plain, area or volume abbreviation for dimensionality 1, 2 or 3. Any other
        /// value throws, and Format reaches this only when showUnits is true.
        /// </summary>
        public string GetAbbreviationText(int dimensionality)
        {
            switch (dimensionality)
            {
                case 1:
                    return Abbreviation;
                case 2:
                    return AreaAbbreviation;
                case 3:
                    return m_volAbbrev;
                default:
                    throw new InvalidOperationException("Unsupported # of dimensions in measurement");
            }
        }

        /// <summary>
        /// Returns two fixed decimals whatever Precision holds.
        /// </summary>
        public string GetFormatString()
        {
            return "F2";
        }

        public override string ToString()
        {
            return Name + " (" + Abbreviation + ")";
        }

        public double ConvertLengthToMM(double length)
        {
            return length * m_toMMFactor;
        }

        /// <summary>
        /// Squares the factor because area scales by it in both directions: 2 ft² becomes 2 × 304.8
        /// × 304.8 = 185806.08 mm².
        /// </summary>
        public double ConvertAreaToMM(double length)
        {
            return length * m_toMMFactor * m_toMMFactor;
        }

        public double ConvertLengthFromMM(double length)
        {
            return length / m_toMMFactor;
        }

        /// <summary>
        /// Divides by the squared factor, which undoes ConvertAreaToMM.
        /// </summary>
        public double ConvertAreaFromMM(double length)
        {
            return length / (m_toMMFactor * m_toMMFactor);
        }

        /// <summary>
        /// Goes through millimetres. For example, 2 feet to inches is 2 × 304.8 = 609.6 mm, then
        /// 609.6 / 25.4 = 24.
        /// </summary>
        public double ConvertLength(double length, LengthUnits targetUnits)
        {
            double lengthInMM = ConvertLengthToMM(length);
            return targetUnits.ConvertLengthFromMM(lengthInMM);
        }
        #endregion

        #region Private Methods
        private LengthUnits(string longName, string abbrev, string areaAbbre, string volAbbrev, double toMMFactor, int precision)
        {
            m_name = longName;
            m_abbrev = abbrev;
            m_areaAbbrev = areaAbbre;
            m_toMMFactor = toMMFactor;
            m_volAbbrev = volAbbrev;
            m_precision = precision;
        }

        /// <summary>
        /// First writes the number text chosen by unit name, then optionally appends the unit. A
        /// name outside the listed cases produces no number text.
        /// </summary>
        public string Format(double length, int dimensionality, bool showUnits)
        {


            StringBuilder sb = new StringBuilder();

            switch (m_name)
            {
                case "Feet":
                    {
                        if (m_fractionalDisplay)
                        {
                            sb.Append(FormatFeet(length));
                        }
                        else
                        {
                            // Rounds to m_precision decimals and prints in the current culture.
                            // For example, 3.14159 prints as 3.14159 in feet at precision 5 and as
                            // 3.14 in metres at precision 2.
                            sb.Append(Math.Round(length, m_precision).ToString());
                        }
                        break;
                    }
                case "Inches":
                    {
                        if (m_fractionalDisplay)
                        {
                            sb.Append(formatInch(length));
                        }
                        else
                        {
                            sb.Append(Math.Round(length, m_precision).ToString());
                        }
                        break;
                    }
                case "Microns":
                case "Millimetres":
                case "Centimeters":
                case "Thou":
                case "Miles":
                case "Kilometres":
                case "Metres":
                case "Yard":
                    {
                        sb.Append(Math.Round(length, m_precision).ToString());
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
            if (showUnits)
            {
                // Fractional feet and inch text already ends in a foot or inch mark, so only a
                // superscript 2 or 3 is added for area or volume, with no space, and
                // dimensionality 1 adds nothing here. Every other case adds a space and the
                // abbreviation, e.g. "3.14 m²".
                if (((m_name == "Feet") || (m_name == "Inches")) && m_fractionalDisplay)
                {
                    if (dimensionality == 2)
                        sb.Append(char.ConvertFromUtf32(178));
                    else if (dimensionality == 3)
                        sb.Append(char.ConvertFromUtf32(179));
                }
                else
                {
                    sb.Append(" ");
                    sb.Append(this.GetAbbreviationText(dimensionality));
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Splits the value into whole feet and a remainder, then writes the remainder as inches
        /// through formatInch. For example, 5.25 gives whole 5 and remainder 0.25, and 0.25 × 12 =
        /// 3 inches, so the result is 5' 3".
        /// </summary>
        public string FormatFeet(double length)
        {
            int wholeNumberPart = 0;
            string fractionalPart = string.Empty;
            double convertedLength = Math.Abs(length);
            string decSeperator = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            // Floor for positive values and Ceiling for negative ones both cut toward zero, so the
            // remainder taken from absolute values stays between 0 and 1.
            if (length > 0)
            {
                wholeNumberPart = (int)Math.Floor(length);
            }
            else
            {
                wholeNumberPart = (int)Math.Ceiling(length);
            }
            double remainderPart = convertedLength - Math.Abs(wholeNumberPart);
            if (remainderPart == 0)
            {
                // A whole number of feet gives "0" for the inch part, e.g. 4.0 becomes 4' 0.
                fractionalPart = "0";
            }
            else if (remainderPart.ToString().IndexOf(decSeperator) == -1)
            {
                // This is reached when the remainder prints without the culture's decimal
                // separator. For a value between 0 and 1 that happens in exponent form, e.g.
                // 0.00001 printing as 1E-05, and such a tiny remainder is shown as 0 inches.
                fractionalPart = "0" + Convert.ToChar(34);
            }
            else if (Math.Round(remainderPart * 12, 0) == 12)
            {
                // A remainder that rounds to 12 inches carries into the next whole foot, away from
                // zero. For example, 5.999 feet has 11.988 inches, so it becomes 6' 0, and -5.999
                // gives -6.
                if (length > 0)
                {
                    wholeNumberPart += 1;
                }
                else
                {
                    wholeNumberPart -= 1;
                }
                fractionalPart = "0";
            }
            else
            {
                fractionalPart = formatInch(remainderPart * 12);
            }
            // Ceiling of a value between -1 and 0 casts to 0, which would lose the sign, so a
            // minus is added in that case: -0.5 gives -0' 6".
            return (length < 0 && wholeNumberPart == 0 ? "-" : "") + wholeNumberPart.ToString() + Convert.ToChar(39) + " " + fractionalPart;
        }

        /// <summary>
        /// With FractionalDisplay on, writes inches to the nearest 1/64, reduced by
        /// LowestDenominator; otherwise it rounds to whole inches. The result always ends in an
        /// inch mark.
        /// </summary>
        public string formatInch(double length)
        {
            string inchText = string.Empty;
            double wholePart = 0;
            if (m_fractionalDisplay)
            {
                if(length > 0)
                {
                    wholePart = (int)Math.Floor(length);
                }
                else
                {
                    wholePart = (int)Math.Ceiling(length);
                }
                double remainderPart = length - wholePart;
                if (remainderPart == 0)
                {
                    inchText = wholePart.ToString();
                }
                else 
                {
                    // For example, 2.25 has remainder 0.25 × 64 = 16, giving 2 and
                    // LowestDenominator(64, 16) = 1/4, so the result is 2 1/4". A remainder that
                    // rounds up to 64/64, as in 2.995, adds one through the Truncate term and
                    // prints just 3".
                    int dem = 64;
                    double rem = Math.Round(remainderPart * dem, 0);
                    double wholeInches = Math.Round(wholePart, 0) + Math.Truncate(rem / dem);
                    inchText = Math.Abs(rem) % dem == 0 ? wholeInches.ToString() : wholeInches + " " + LowestDenominator(dem, rem);
                }
            }
            else
            {
                inchText = Math.Round(length, 0).ToString();
            }
            return inchText + Convert.ToChar(34);
        }

        /// <summary>
        /// Halves both parts while the numerator is even and non-zero, recursing until it is odd:
        /// 16/64 → 8/32 → 4/16 → 2/8 → 1/4. A zero numerator comes back unreduced as 0/64.
        /// </summary>
        public string LowestDenominator(int denominator, double numerator)
        {
            if (numerator != 0 && numerator / 2 == Math.Round(numerator / 2, 0))
            {
                numerator = Math.Round(numerator / 2, 0);
                denominator = (int)Math.Round(denominator / 2d, 0);
                return LowestDenominator(denominator, numerator);
            }
            return numerator.ToString() + "/" + denominator.ToString();
        }

        /// <summary>
        /// Returns the plain number when it parses. Otherwise it returns the value ValidateInput
        /// writes, whether or not validation passed, so rejected text comes back as 0 and 5' 6" in
        /// feet comes back as 5.5.
        /// </summary>
        public double ConvertFromFeetInch(string length)
        {
            if (!double.TryParse(length, out double result))
                ValidateInput(length, out result);
            
            return result;
        }

        /// <summary>
        /// Accepts a plain number with no spaces, but returns false, with the value still set, when
        /// it has more decimals than Precision, e.g. "1.234" in metres. Other text is parsed only
        /// for Inches, through ValidateInchesInput, or for Feet, through the scan below. Every
        /// other unit returns false with 0.
        /// </summary>
        public bool ValidateInput(string input, out double value)
        {           
            string decSeperator = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            double resultVal;
            if (double.TryParse(input, out resultVal) && !input.Contains(" "))
            {
                value = resultVal;
                int decSepIndex = input.IndexOf(decSeperator);
                if (decSepIndex != -1 && input.Length - (decSepIndex + 1) > m_precision)
                {
                    return false;
                }
                return true;
            }
            else if (Name == "Inches" || Name == "Feet")
            {
                if (Name == "Inches")
                {
                    if (ValidateInchesInput(input, out value, decSeperator, null))
                    {
                        return true;
                    }
                }
                else if (Name == "Feet")
                {
                    // Feet text that is only inches, ending in an inch mark or "in" and with no
                    // foot marker, is read as inches and divided by 12, so 18" gives 1.5.
                    if ((input.EndsWith(Convert.ToChar(34).ToString())
                            || input.EndsWith("in", StringComparison.CurrentCultureIgnoreCase))
                        && !input.Contains("\'")
                        && !input.Contains("ft"))
                    {
                        double inchVal;
                        if (ValidateInchesInput(input, out inchVal, decSeperator, null))
                        {
                            value = inchVal / 12;
                            return true;
                        }
                        else
                        {
                            value = 0;
                            return false;
                        }
                    }

                    string wholeNumberPart = string.Empty;
                    double wholeNumberValue = 0;
                    string fractionPart = string.Empty;
                    string decimalPart = string.Empty;
                    char? lastChar = null;
                    double decimalValue = 0;
                    string tempStringVal = string.Empty;
                    int currentIndex = 0;
                    foreach (char ch in input.ToCharArray())
                    {
                        currentIndex += 1;
                        // Until the feet number is found, every character is handled in this
                        // branch. After that only foot markers, and a space that follows one, are
                        // handled here, and the first other character hands the rest of the text
                        // to ValidateInchesInput.
                        if (string.IsNullOrEmpty(wholeNumberPart) || string.IsNullOrEmpty(wholeNumberPart) == false && ((ch == ' ' && (lastChar == 't' || lastChar == '\'')) || ch == 'f' || ch == '\'' || ch == 't'))
                        {
                            if (char.IsDigit(ch))
                            {
                                tempStringVal = tempStringVal + ch.ToString();
                                if (wholeNumberPart != string.Empty)
                                {
                                    if (!ValidateInchesInput(tempStringVal, out decimalValue, decSeperator, lastChar))
                                    {
                                        value = 0;
                                        return false;
                                    }
                                }
                            }
                            else if (ch.ToString() == decSeperator)
                            {
                                tempStringVal = tempStringVal + ch.ToString();
                            }
                            else
                            {
                                // A foot mark, or "ft" after a space, closes the digits collected
                                // so far as the feet text. Markers that come later are skipped.
                                if (ch == '\'' ||
                                    ((ch == 'f' && lastChar == ' ') || (ch == 't' && (lastChar == 'f' && lastChar != null))))
                                {
                                    if (string.IsNullOrEmpty(wholeNumberPart))
                                    {
                                        wholeNumberPart = tempStringVal;
                                        tempStringVal = string.Empty;
                                    }
                                }
                                else if (ch == ' ' && (lastChar != null && lastChar != ' '))
                                {
                                    // A space ends the feet number only when everything before it
                                    // is that number, so 5 6" reads as 5 feet 6 inches, which is
                                    // 5.5.
                                    if (tempStringVal + ' ' == input.Substring(0, currentIndex))
                                    {
                                        wholeNumberPart = tempStringVal;
                                        tempStringVal = string.Empty;
                                    }
                                }
                                else
                                {
                                    // Any other character before the inch part, such as a stray
                                    // letter, rejects the input.
                                    value = 0;
                                    return false;
                                }
                            }
                        }
                        else
                        {
                            // Everything from this character on is the inch part. For example, in
                            // 5' 6" it is 6", giving 5 + 6 / 12 = 5.5.
                            string subStrVal = input.Substring(currentIndex - 1);
                            if (ValidateInchesInput(subStrVal, out value, decSeperator, lastChar))
                            {
                                if (wholeNumberPart != string.Empty && !double.TryParse(wholeNumberPart, out wholeNumberValue))
                                {
                                    value = 0;
                                    return false;
                                }
                                value = wholeNumberValue + (value / 12);
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                        lastChar = ch;
                    }
                    // Digits left over at the end while no feet text was found become the feet
                    // text, which must then parse as a number.
                    if(!string.IsNullOrEmpty(tempStringVal) && string.IsNullOrEmpty(fractionPart))
                    {
                        if(string.IsNullOrEmpty(decimalPart) && (Name == "Inches" || !string.IsNullOrEmpty(wholeNumberPart)))
                        {
                            decimalPart = tempStringVal;
                        }
                        else if(Name != "Inches")
                        {
                            wholeNumberPart = tempStringVal;
                        }
                    }
                    if (wholeNumberPart != string.Empty && !double.TryParse(wholeNumberPart, out wholeNumberValue))
                    {
                        value = 0;
                        return false;
                    }

                    value = wholeNumberValue + (decimalValue / 12);
                    return true;
                }
            }

            value = 0;
            return false;
        }

        /// <summary>
        /// Reads inches written as a whole number, a fraction or both, with an optional inch mark
        /// or "in". For example, 3 1/2" gives 3 + 1/2 = 3.5 and a plain 7 gives 7. The caller's
        /// lastChar seeds the check below, so a call made right after an 'f' fails at once.
        /// </summary>
        private bool ValidateInchesInput(string input, out double value, string decSeperator, char? lastChar)
        {
            int charCount = 0;
            string wholeNum = "0";
            string currentNumber = string.Empty;
            string denominator = string.Empty;
            string numerator = string.Empty;
            bool wholeFound = false;
            foreach (char chr in input.ToCharArray())
            {
                charCount += 1;
                // Any character after an inch mark or an 'f' rejects the text, so nothing may
                // follow the inch marker.
                if (lastChar == '"' || lastChar == 'f')
                {
                    value = 0;
                    return false;
                }
                if (Char.IsDigit(chr))
                {
                    currentNumber = currentNumber + chr.ToString();
                    if (numerator != string.Empty)
                    {
                        denominator = currentNumber;
                    }
                }
                else if (chr.ToString() == decSeperator)
                {
                    currentNumber = currentNumber + chr.ToString();
                }
                else if (chr == '"' || (chr == 'i' && lastChar != 'i') || (chr == 'n' && lastChar == 'i'))
                {
                    // An inch marker closes the whole number unless a space has already done so.
                    if (!wholeFound)
                    {
                        wholeNum = currentNumber;
                    }

                    currentNumber = string.Empty;
                }
                else if (chr == '/' && lastChar != '/')
                {
                    // A slash turns the digits so far into the numerator, and the digits after it
                    // are copied into the denominator as they arrive.
                    numerator = currentNumber;
                    currentNumber = string.Empty;
                }
                else if (chr == ' ' && (lastChar != null && lastChar != ' '))
                {
                    // A space after the first number marks that number as the whole part. A later
                    // space after a fraction closes the denominator.
                    if (currentNumber + ' ' == input.Substring(0, charCount))
                    {
                        wholeNum = currentNumber;
                        wholeFound = true;
                    } 
                    else if(!string.IsNullOrEmpty(numerator))
                    {
                        denominator = currentNumber;
                    }
                    currentNumber = string.Empty;
                }
                else
                {
                    value = 0;
                    return false;
                }
                lastChar = chr;
            }

            // Trailing digits with no marker finish the denominator, or become the whole number if
            // none was set, as with a plain 7.
            if (!string.IsNullOrEmpty(currentNumber))
            {
                if (!string.IsNullOrEmpty(numerator))
                {
                    denominator = currentNumber;
                }
                else if (string.IsNullOrEmpty(wholeNum) || wholeNum == "0")
                {
                    wholeNum = currentNumber;
                }
            }
            double dec = 0;
            double whole = 0;
            if (!string.IsNullOrEmpty(numerator) && !string.IsNullOrEmpty(denominator))
            {
                double top, bottom;
                if (!double.TryParse(numerator, out top) || !double.TryParse(denominator, out bottom))
                {
                    value = 0;
                    return false;
                }
                // A zero denominator leaves the fraction at 0 instead of dividing, so 3 1/0 gives
                // 3.
                if (bottom != 0)
                {
                    dec = top / bottom;
                }
            }
            if (wholeNum != string.Empty && !double.TryParse(wholeNum, out whole))
            {
                value = 0;
                return false;
            }
            value = whole + dec;
            return true;
        }
        #endregion
    }
}
