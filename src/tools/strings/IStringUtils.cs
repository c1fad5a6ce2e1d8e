/*
 * Declares string helpers: splitting a string into string and integer parts, sorting element lists
 * by a criterion with or without case sensitivity, parsing integers, and extracting text between
 * two markers.
 */
using System.Collections.Generic;
using EA;
using sytazo.common;

namespace sytazo.tools.strings
{
    internal interface IStringUtils
    {
        Triple<string, string, int> extractIntAndString(string str);
        void sortElementList_CaseSensitive(List<Element> eltList, SortingCriteriaType sortingCriteria, string optional1);
        void sortElementList_CaseInsensitive(List<Element> eltList, SortingCriteriaType sortingCriteria, string optional1);
        int convertStringtoInt(string value);
        string Between(string src, string findfrom, string findto);

    }
}
