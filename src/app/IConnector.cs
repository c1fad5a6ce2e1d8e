/*
 * Declares two operations on a connector: one returns attribute and flag pairs, and the other
 * fills a list of integer pairs that the caller supplies.
 */
using System;
using System.Collections.Generic;

namespace sytazo.app
{
    using common;
    using security;

    interface IConnector
    {
        List<Tuple<EA.Attribute, bool>> GetLinkedToElementFeatureDetails(EA.Repository repository, EA.Connector c);
        void PopulateLists(EA.Repository repo, EA.Connector connect, List<Tuple<int, int>> foundDiagramConnectorIDList_Link);

    }
}
