/*
 * Declares two repository-wide operations over the same list of object types, both returning int.
 * The longer one adds a character count, a flag and a cancellation token.
 */
using System.Collections.Generic;
using System.Threading;

namespace sytazo.app
{
    using common;
    using EA;
    interface IRepository
    {
        #region CopyElementsNotesToName
        int CopyElementsNotesToName(Repository repository, List<EA_ObjectType_BrowserNotVisible> objectTypeList, int truncateCharsNum, bool isPopulate, CancellationToken ct);
        int CountNotesElements(Repository repository, List<EA_ObjectType_BrowserNotVisible> objectTypeList);
        #endregion
    }
}
