/*
 * Holds a profile name and a list of block-to-part stereotype pairs. It can render the pairs as
 * text, count them and fetch one by index.
 */
using System;
using System.Collections.Generic;

namespace sytazo.app
{
    public class SytazoParameters_SysMLIBDSync
    {
        String _sProfileName;
        /// <summary>
        /// Item1 holds the block stereotype and Item2 the matching part stereotype, as
        /// RenderBlockPartStereotypeMapping prints them. The list starts empty.
        /// </summary>
        List<Tuple<String, String>> _blockPartStereotypeMapping = new List<Tuple<String, String>>();

        public SytazoParameters_SysMLIBDSync()
        {
            _sProfileName = "";
        }

        public SytazoParameters_SysMLIBDSync(String sProfileName)
        {
            _sProfileName = sProfileName;
        }

        /// <summary>
        /// Builds one header line, then one line per pair. An empty list returns just "Stereotype
        /// mapping details:" followed by a newline. The pair ("A","B") adds "- Mapping stereotyped
        /// SysML Blocks 'A' with stereotyped SysML Parts 'B'".
        /// </summary>
        public String RenderBlockPartStereotypeMapping()
        {
            String sRetVal = "Stereotype mapping details:" + Environment.NewLine;
            // Reads through the property, so a list swapped in by the setter is the one rendered.
            // A null list throws here.
            foreach (Tuple<String, String> mapping in BlockPartStereotypeMapping)
            {
                sRetVal += "- Mapping stereotyped SysML Blocks '" + mapping.Item1 + "'";
                sRetVal += " with stereotyped SysML Parts '" + mapping.Item2 + "'" + Environment.NewLine;
            }
            return (sRetVal);
        }

        public int MappingListSize()
        {
            return (BlockPartStereotypeMapping.Count);
        }

        public String ProfileName
        {
            get { return (this._sProfileName); }
            set { this._sProfileName = value; }
        }

        public List<Tuple<String, String>> BlockPartStereotypeMapping
        {
            get { return (this._blockPartStereotypeMapping); }
            set { this._blockPartStereotypeMapping = value; }
        }

        /// <summary>
        /// An index outside 0 to MappingListSize() - 1 throws ArgumentOutOfRangeException from the
        /// list indexer.
        /// </summary>
        public Tuple<String, String> SingleBlockPartStereotypeMapping(int i)
        {
            return (_blockPartStereotypeMapping[i]);
        }
    }
}
