using sytazo.common;

namespace sytazo.app.stats
{
    class ElementStats : IElementStats
    {
    }
}
