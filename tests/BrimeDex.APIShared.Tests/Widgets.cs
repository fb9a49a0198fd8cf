using System;
using BrimeDex.APIShared;

namespace BrimeDex.APIShared.Tests
{
    /// <summary>A caller's own object type, registered through UnivIDType.Register.</summary>
    public sealed class Widget : CodeDescription
    {
        public Widget(UnivID id) : base(id, new Multistring("Widget " + id.ID)) { }
    }

    /// <summary>A caller's factory: id 1 and 2 exist, id 13 fails while loading, others are unknown.</summary>
    public sealed class WidgetFactory : UnivIDObjectFactory
    {
        public static readonly UnivIDType Type = UnivIDType.Register("TSTWIDGET", "Test widget", new WidgetFactory());

        public override IUnivIDObject GetInstance(UnivID univID)
        {
            if (univID.IDAsInt == 13) throw new InvalidOperationException("broken row");
            return univID.IDAsInt == 1 || univID.IDAsInt == 2 ? new Widget(univID) : null;
        }
    }
}
