/*
 * Declares extracting a pair of integers from an image asset element.
 */
using System;
using EA;

namespace sytazo.tools.zip
{
    internal interface IZipImgTool
    {
        Tuple<int, int> extractDetailsfromImageAsset(Repository repository, Element imgAsset);
    }
}
