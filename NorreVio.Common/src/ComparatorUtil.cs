namespace NorreVio.Common
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Text;

    /// <summary>
    /// Helper methods for comparing objects when implementing ISelfComparator.
    /// 
    /// Use these when implementing ISelfComparator.
    /// </summary>
    public class ComparatorUtil
    {
        /// <summary>
        /// Determine if two floats are relatively equal to the number of digits after the decimal points in at least one of them.
        /// </summary>
        /// <param name="f1">The first float (e.g., 1.234567f)</param>
        /// <param name="f2">The second float (e.g., 1.23f)</param>
        /// <returns>TRUE if both floats are equal to the number of digits after the decimal point.</returns>
        /// <comment>
        ///   E.g., if f1=1.23456f and f2=1.23f then the function would round f1 to 2 decimal points digits 1.23f and return TRUE.
        ///   If f1=1.2f and f2=1.23f then the function would return false.
        /// </comment>
        public static bool AreEqualWhenRounded(Single f1, Single f2)
        {
            // Exact equality short-circuits the string work and covers values whose printed forms
            // are identical.
            if (f1 == f2)
            {
                return true;
            }
            // ToString() and the parsing below use the invariant culture, so the decimal separator
            // is always "." whatever the current culture is.
            string f1Str = f1.ToString(CultureInfo.InvariantCulture);
            string f2Str = f2.ToString(CultureInfo.InvariantCulture);
            // Digits after the last "." give the precision each value shows, e.g. "1.23456" has 5
            // and "1.23" has 2.
            int f1DotIndex = f1Str.LastIndexOf(".");
            int f2DotIndex = f2Str.LastIndexOf(".");
            int f1AfterDotLen = 0;
            int f2AfterDotLen = 0;
            if (f1DotIndex >= 0)
            {
                f1AfterDotLen = f1Str.Length - f1DotIndex - 1;
            }
            if (f2DotIndex >= 0)
            {
                f2AfterDotLen = f2Str.Length - f2DotIndex - 1;
            }
            if (f1AfterDotLen == f2AfterDotLen)
            {
                // Same precision shown means no rounding applies, so the parsed strings must match
                // exactly; 1.24 and 1.23 both show 2 digits and compare false.
                return Convert.ToDouble(f1Str, CultureInfo.InvariantCulture) == Convert.ToDouble(f2Str, CultureInfo.InvariantCulture);
            }
            else
            {
                double d1;
                double d2;
                // Parsing the printed strings rather than widening the floats keeps the decimal
                // digits as shown, so 1.23f becomes exactly 1.23 and not the nearby double the
                // float holds.
                d1 = Convert.ToDouble(f1Str, CultureInfo.InvariantCulture);
                d2 = Convert.ToDouble(f2Str, CultureInfo.InvariantCulture);
                double d1Round = d1;
                double d2Round = d2;
                // Only the value showing more digits is rounded, down to the other's digit count,
                // so a value showing fewer digits never gains precision it lacks. With f1=1.23456
                // and f2=1.23, f1 rounds to 1.23 and the result is true; with f1=1.2 and f2=1.23,
                // f2 rounds to 1.2 and the result is true as well.
                if (f1AfterDotLen > f2AfterDotLen)
                {
                    // AwayFromZero rounds a trailing 5 up in magnitude, so 1.235 at 2 digits gives
                    // 1.24 and not the banker's 1.23, assuming the double parsed from "1.235"
                    // lands at or above the midpoint.
                    d1Round = Math.Round(d1, f2AfterDotLen, MidpointRounding.AwayFromZero);
                }
                else
                {
                    d2Round = Math.Round(d2, f1AfterDotLen, MidpointRounding.AwayFromZero);
                }
                return d1Round == d2Round;
            }
        }
    }

    /// <summary>
    /// Flag an attribute in a class to to skipped when using ObjectComparator.CompareObjects.
    /// For details about how to use this class, see comments for ObjectComparator.
    /// </summary>
    public class ComparatorIgnore : System.Attribute
    {
    }

    /// <summary>
    /// Result of comparing two objects using ObjectComparator.CompareObjects(..).
    /// Use the ObjectsAreEqual bool to determine if there were any property differences found during the comparison.
    /// If !ObjectsAreEqual, use the Discrepencies property to see which names, values, and types differed.
    /// </summary>
    public class ComparatorResult
    {
        /// <summary>
        /// Differences encountered while comparing two objects.
        /// </summary>
        private List<Discrepency> discrepencies = new List<Discrepency>(0);

        /// <summary>
        /// Gets a collection of all object discrepencies.
        /// </summary>
        public Discrepency[] Discrepencies
        {
            // Always returns a fresh array, never null, so callers can enumerate or index it
            // without checks and changes to it do not reach the stored list.
            get
            {
                if (discrepencies == null || discrepencies.Count < 1)
                {
                    return new Discrepency[0];
                }
                return discrepencies.ToArray();
            }
        }

        /// <summary>
        /// Gets TRUE if no DISCREPENCIES where found, else false.
        /// </summary>
        public bool ObjectsAreEqual
        {
            get
            {
                // Discrepencies never returns null, so equality reduces to the count being zero;
                // an empty result counts as equal.
                if (Discrepencies == null || Discrepencies.Length < 1)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Add a discrepency to the collection of all discrepencies.
        /// </summary>
        /// <param name="discr">The discrepency to include.</param>
        public void AddDiscrepency(Discrepency discr)
        {
            // Entries are kept in the order added, and null or duplicate entries are not filtered;
            // a null entry would throw in ToString.
            discrepencies.Add(discr);
        }

        /// <summary>
        /// Add an object discrepency.
        /// </summary>
        /// <param name="name">The name of the discrepency.</param>
        /// <param name="object1Type">The type of the 1st object.</param>
        /// <param name="object2Type">The type of the 2nd object.</param>
        /// <param name="object1Value">The value of the 1st object.</param>
        /// <param name="object2Value">The value of the 2nd object.</param>
        public void AddDiscrepency(string name, Type object1Type, Type object2Type, object object1Value, object object2Value)
        {
            discrepencies.Add(new Discrepency(name, object1Type, object2Type, object1Value, object2Value));
        }

        /// <summary>
        /// Include all the discrepencies in 'resultToInclude' in the current ComparisonResult's object discrepency collection.
        /// </summary>
        /// <param name="resultToInclude">The ComparisonResult containing the discrepencies to include in this collection.</param>
        public void IncludeResult(ComparatorResult resultToInclude)
        {
            if (resultToInclude != null)
            {
                // A copy of the other result's entries is appended, so later changes to
                // resultToInclude do not affect this one. Passing this result to itself doubles
                // its entries.
                this.discrepencies.AddRange(resultToInclude.Discrepencies);
            }
        }

        /// <summary>
        /// Get a printable summary of this comparison result.
        /// </summary>
        /// <returns>A string with the number of discrepencies followed by the details of each one.</returns>
        public override string ToString()
        {
            string discrepencyInfo = string.Empty;
            // When equal, only the count line with zero entries is printed.
            if (this.ObjectsAreEqual == false)
            {
                StringBuilder sb = new StringBuilder();
                foreach (Discrepency d in this.Discrepencies)
                {
                    sb.Append(d.ToString());
                }
                discrepencyInfo = sb.ToString();
            }
            // Lines end in "\r\n" so the report reads the same regardless of platform newline
            // settings; each Discrepency adds its own trailing "\r\n".
            return string.Format("ComparatorResult has {0} discrepencies.\r\n{1}", this.Discrepencies.Length, discrepencyInfo);
        }

        /// <summary>
        /// A discrepency is a difference of name, value, or type that exists between two objects.
        /// </summary>
        public class Discrepency
        {
            /// <summary>
            /// A Discrepency is a difference of name, value, or type that exists between two objects.
            /// </summary>
            public Discrepency()
            {
            }

            /// <summary>
            /// Initializes a new instance of the Discrepency class, replacing null values with string.Empty.
            /// </summary>
            /// <param name="name">The name of the discrepency.</param>
            /// <param name="object1Type">The type of the 1st object.</param>
            /// <param name="object2Type">The type of the 2nd object.</param>
            /// <param name="object1Value">The value of the 1st object.</param>
            /// <param name="object2Value">The value of the 2nd object.</param>
            public Discrepency(string name, Type object1Type, Type object2Type, object object1Value, object object2Value)
            {
                // Each null argument leaves the field at string.Empty, so every field is always a
                // non-null string for ToString and callers.
                if (name != null)
                {
                    this.Name = name;
                }

                if (object1Type != null)
                {
                    // Types are stored by FullName to carry the namespace, e.g. "System.Single"
                    // rather than "Single".
                    this.Object1Type = object1Type.FullName;
                }

                if (object2Type != null)
                {
                    this.Object2Type = object2Type.FullName;
                }

                if (object1Value != null)
                {
                    // Values are stored as their ToString() text at the moment of adding, so later
                    // changes to the object do not alter the report.
                    this.Object1Value = object1Value.ToString();
                }

                if (object2Value != null)
                {
                    this.Object2Value = object2Value.ToString();
                }
            }

            /// <summary>
            /// Discrepency name.
            /// </summary>
            public string Name = string.Empty;
            
            /// <summary>
            /// Type of first object discrepency.
            /// </summary>
            public string Object1Type = string.Empty;
            
            /// <summary>
            /// Type of second object discrepency.
            /// </summary>
            public string Object2Type = string.Empty;
            
            /// <summary>
            /// Value of first object discrepency.
            /// </summary>
            public string Object1Value = string.Empty;

            /// <summary>
            /// Value of second object discrepency.
            /// </summary>
            public string Object2Value = string.Empty;

            /// <summary>
            /// Get a printable version of this discrepency.
            /// </summary>
            /// <returns>A string denoting the name, types and values of this discrepency.</returns>
            public override string ToString()
            {
                return string.Format(
                    "Name:{0}\r\n  Obj1Type:{1}\r\n  Obj2Type:{2}\r\n  Obj1Value:{3}\r\n  Obj2Value:{4}\r\n",
                    this.Name,
                    this.Object1Type,
                    this.Object2Type,
                    this.Object1Value,
                    this.Object2Value);
            }
        }
    }

    /// <summary>
    /// Add to the 'classes' section of an XSD a function declaration with this interface definition.
    /// You can then compare two of the same objects using MyObject1.CompareTo(MyObject2, "optionalRootName").
    /// 
    /// For Example;
    /// 
    /// In mycode:
    ///    using NorreVio.Common;
    ///    
    /// In MyXSDClass.cs:
    /// namespace Test
    /// {
    ///     using NorreVio.Common;
    ///     partial class myData : ISelfComparator
    ///     {
    ///         [ComparatorIgnore] // This method won't be compared by ObjectComparator.CompareObjects(..., bool ignoreComparatorIgnoreAttribute).
    ///         public bool IgnoreMe()
    ///         {
    ///             return false;
    ///         }
    ///     }
    /// }
    /// 
    /// -----------------------------
    /// After generating this code, add the following to the 'classes' section of the xsd.cs file passed to xsd.exe:
    /// <xsd:sequence>
    ///     <xsd:element name="Description" type="xsd:string" minOccurs="0">  
    ///         <xsd:annotation>
    ///             <xsd:appinfo>
    ///             <fieldProperty>
    ///               <fieldPropModifier>private</fieldPropModifier>
    ///              </fieldProperty>
    ///             </xsd:appinfo>
    ///         </xsd:annotation>
    ///     </xsd:element>
    ///     <xsd:element name="CompareTo" form="qualified">  
    ///         <xsd:annotation>
    ///             <xsd:appinfo>
    ///                 <fieldPropModifier>public</fieldPropModifier>
    ///                 <function name="CompareTo" typeorig="NorreVio.Common.ComparatorResult">
    ///                     <parameter name="obj2" type="object" />
    ///                     <parameter name="resultNameRoot" type="string" />
    ///                 </function>
    ///             </xsd:appinfo>
    ///         </xsd:annotation>
    ///     </xsd:element>
    /// </xsd:sequence>
    /// </summary>
    public interface ISelfComparator
    {
        /// <summary>
        /// Discover if this instance of this element compares equal to this instance of to the 'obj2' param.
        /// </summary>
        /// <param name="obj2">The object you wish to compare against this.</param>
        /// <param name="resultNameRoot">Optional tag to help identify where the comparison result came from.</param>
        /// <comment>
        /// ISelfComparator.CompareTo is required by certain NorreVio applications to guarantee proper comparison logic.
        /// Leave this interface alone. 
        /// 
        /// Make changes to 'ObjectComparator.CompareProperties(object obj1, object obj2, 
        ///   out ComparatorResult result, string resultNameRoot,
        ///   bool ignoreComparatorIgnoreCompareToAttribute)
        /// </comment>
        ComparatorResult CompareTo(object obj2, string resultNameRoot);
    }
}
