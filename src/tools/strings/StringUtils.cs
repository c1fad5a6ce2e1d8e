/*
 * Splits a string into the one integer it holds and its remaining text, cuts text out between two
 * delimiters, and sorts lists of EA elements, all through one shared instance. extractIntAndString
 * and convertStringtoInt both use the private extractIntString scanner. The first turns any
 * failure into a fallback result, and the second throws when any text is left over. Each sort
 * overload gets a Comparison from buildCompareDelegate, which picks the key from the sorting
 * criteria and the case rule from a StringComparison, and passes it to List.Sort.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using EA;

using System.IO.Compression;


namespace sytazo.tools.strings
{
    public sealed class StringUtils : IStringUtils
    {
        /// <summary>
        /// The static constructor assigns this once, before the class is first used, so every
        /// caller of Instance shares the same object.
        /// </summary>
        private static readonly StringUtils instance;

        static StringUtils()
        {
            instance = new StringUtils();
        }

        /// <summary>
        /// Private, so Instance is the only way to get an object.
        /// </summary>
        private StringUtils()
        {
        }

        public static StringUtils Instance
        {
            get
            {
                return instance;
            }
        }

        public common.Triple<string, string, int> extractIntAndString(string str)
        {
            // t keeps the input as given, x gets the non-digit characters and y the integer. Any
            // exception, such as no digits or two separate numbers, sets x to the whole input and
            // y to 0. So "abc" gives x "abc" and y 0, while "ab12cd" gives x "abcd" and y 12.
            common.Triple<string,string,int> res = new common.Triple<string,string,int> ();
            res.t =str;
            try
            {
                var intAndString = extractIntString(str);
                res.x = intAndString.Item1;
                res.y = intAndString.Item2;
            }
            catch
            {
                res.x = str;
                res.y = 0;
            }
            return res;
        }

        // empty string as argument not supported : sort tagged value
        public void sortElementList_CaseSensitive(List<Element> eltList, common.SortingCriteriaType sortingCriteria, string optional1)
        {
            sortElementList_CaseSensitive(eltList, sortingCriteria, optional1, false);
        }

        public void sortElementList_CaseSensitive(List<Element> eltList, common.SortingCriteriaType sortingCriteria, string optional1, bool addName)
        {
            // Ordinal compares by character code, so "B" sorts before "a". List.Sort is not
            // stable, so elements with equal keys may come out in any order unless addName breaks
            // ties by name.
            Comparison<Element> delSortList = buildCompareDelegate(sortingCriteria, StringComparison.Ordinal, optional1, addName);
            eltList.Sort(delSortList);
        }

        // empty string as argument not supported : sort tagged value
        public void sortElementList_CaseInsensitive(List<Element> eltList, common.SortingCriteriaType sortingCriteria, string optional1)
        {
            sortElementList_CaseInsensitive(eltList, sortingCriteria, optional1, false);
        }

        public void sortElementList_CaseInsensitive(List<Element> eltList, common.SortingCriteriaType sortingCriteria, string optional1, bool addName)
        {
            // OrdinalIgnoreCase makes "a" and "A" equal keys, so their order is left to the name
            // tie-break or to the unstable sort.
            Comparison<Element> delSortList = buildCompareDelegate(sortingCriteria, StringComparison.OrdinalIgnoreCase, optional1, addName);
            eltList.Sort(delSortList);
        }

        public string Between(string src, string findfrom, string findto)
        {
            // Empty delimiters return "" rather than matching at position 0.
            if (findfrom.Length == 0 || findto.Length == 0)
                return "";
            int start = src.IndexOf(findfrom);
            // findto is searched for only after the end of findfrom, so "a]b[c]d" with "[" and "]"
            // gives "c".
            int end = start < 0 ? -1 : src.IndexOf(findto, start + findfrom.Length);
            if (start < 0 || end < 0)//Makes sure the substrings are actually there
                return "";
            return src.Substring(start + findfrom.Length, end - start - findfrom.Length);
        }

        public string BetweenReverse(string src, string findfrom, string findto)
        {
            if (findfrom.Length == 0 || findto.Length == 0)
                return "";
            // Unlike Between, end is the first findto anywhere in src. The loop below moves start
            // to the last findfrom that still lies before it, so the result is the innermost text:
            // "[[x]" gives "x".
            int end = src.IndexOf(findto);
            int start = src.IndexOf(findfrom, 0);
            if (end < 0 || start < 0)
                return "";
            // The > 0 test stops the loop once no further findfrom exists, because IndexOf then
            // returns -1, which is always below end.
            while (src.IndexOf(findfrom, start + 1) < end && src.IndexOf(findfrom, start + 1) > 0)
                start = src.IndexOf(findfrom, start + 1);
            // A findto that comes before every findfrom, as in "]x[", gives "".
            if (start < 0 || end < start + findfrom.Length)
                return "";
            return src.Substring(start + findfrom.Length, end - start - findfrom.Length);
        }

        private Comparison<Element> buildCompareDelegate(common.SortingCriteriaType sortingCriteria, StringComparison strComp, string optional1, bool addName)
        {
            if (sortingCriteria == common.SortingCriteriaType.SORT_TV && optional1 == "")
                throw new Exception("sytaZo Exception - sort by tagged value : name is empty (debug : StringUtils)");

            // The delegate captures the criteria, comparison, tag name and addName, so one
            // delegate serves the whole sort.
            return delegate(Element e1, Element e2)
            {
                // With addName, equal stereotypes fall back to comparing names. Without it, they
                // compare as equal.
                if (sortingCriteria == common.SortingCriteriaType.SORT_STEREOTYPE)
                    if (addName && 0 == string.Compare(e1.Stereotype, e2.Stereotype, strComp))
                        return string.Compare(e1.Name, e2.Name, strComp);
                    else
                        return string.Compare(e1.Stereotype, e2.Stereotype, strComp);
                else if (sortingCriteria == common.SortingCriteriaType.SORT_ALIAS)
                {
                    if (addName && 0 == string.Compare(e1.Alias, e2.Alias, strComp))
                        return string.Compare(e1.Name, e2.Name, strComp);
                    else
                        return string.Compare(e1.Alias, e2.Alias, strComp);
                }
                else if (sortingCriteria == common.SortingCriteriaType.SORT_TV)
                {
                    // Both elements are compared by the Value text of the tagged value named
                    // optional1.
                    EA.TaggedValue taggedValue1 = (EA.TaggedValue)e1.TaggedValues.GetByName(optional1);
                    EA.TaggedValue taggedValue2 = (EA.TaggedValue)e2.TaggedValues.GetByName(optional1);
                    if (addName && 0 == string.Compare(taggedValue1.Value, taggedValue2.Value, strComp))
                        return string.Compare(e1.Name, e2.Name, strComp);
                    else
                        return string.Compare(taggedValue1.Value, taggedValue2.Value, strComp);
                }
                else
                    if (0 != string.Compare(e1.Name, e2.Name, strComp)) {
                        return string.Compare(e1.Name, e2.Name, strComp);
                    } else {
                        // Any other criteria sort by name, then by Created, then by Modified.
                        if (0 != e1.Created.CompareTo(e2.Created)) {
                            return e1.Created.CompareTo(e2.Created);
                        } else {
                            return e1.Modified.CompareTo(e2.Modified);
                        }
                    }
            };
        }

        public int convertStringtoInt(string value)
        {
            // Strings with no digit fail here. extractIntString rejects two separate numbers, and
            // any leftover non-digit, such as the sign in "-5", throws below, so only all-digit
            // strings like "42" return.
            if (!value.Any(Char.IsDigit))
                throw new Exception("this string does not contain an int! aborted");

            Tuple<string, int> converted = extractIntString(value);
            if (!String.IsNullOrEmpty(converted.Item1))
                throw new Exception("this string is not an int! aborted");
            return converted.Item2;
        }

        /// <summary>
        /// this version does not support more than one int value per string
        /// </summary>
        /// <param name="str">the string embedding an int to extract</param>
        private Tuple<string, int> extractIntString(string str)
        {
            // Every non-digit goes to otherValue. Digits go to intValue until a non-digit follows
            // the number.
            string intValue = "";
            string otherValue = "";
            bool isAnIntExtracted = false;
            bool isSomething = false;
            bool isSomethingExtracted = false;
            foreach (char elt in str.ToCharArray())
            {
                if (Char.IsDigit(elt))
                {
                    // Once a non-digit has followed the number, another digit means a second
                    // number, as in "1a2", and throws.
                    if (!isSomethingExtracted)
                    {
                        isAnIntExtracted = true;
                        intValue += elt.ToString();
                    }
                    else
                        throw new Exception("cannot support more than one int value in String");
                }
                else
                {
                    if (!isAnIntExtracted && !isSomething && !isSomethingExtracted)
                        isSomething = true;
                    else if (isAnIntExtracted && !isSomethingExtracted)
                        isSomethingExtracted = true;
                    otherValue += elt.ToString();
                }
            }
            // Convert.ToInt32 throws FormatException when no digit was seen and OverflowException
            // above int.MaxValue, as with "99999999999".
            int res = Convert.ToInt32(intValue);
            return Tuple.Create(otherValue, res);
        }
    }
}
