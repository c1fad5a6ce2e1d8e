using System;
using System.Collections.Generic;

namespace sytazo.app
{
    using view.models;
    using common;
    using security;
    using common.interfaces;
    using abstraction;
    using view;

    interface IConnector
    {
        List<Tuple<EA.Attribute, bool>> GetLinkedToElementFeatureDetails(EA.Repository repository, EA.Connector c);
        void PopulateLists(EA.Repository repo, EA.Connector connect, List<Tuple<int, int>> foundDiagramConnectorIDList_Link);

    }
}
