// Stand-in for Advanced Inspector (AdvancedInspector): the editor extension's attributes, which
// only mark tabs, groups and inspector buttons. Nothing here runs; the editor is not rebuilt.
using System;

namespace AdvancedInspector {
    public class TabAttribute : Attribute {
        public TabAttribute(object tab) { }
    }

    public class GroupAttribute : Attribute {
        public GroupAttribute(string name) { }
    }

    public class InspectAttribute : Attribute { }
}
