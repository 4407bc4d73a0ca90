// Namespaces that some files import and take nothing from.
namespace RUSShadow { internal static class NamespaceMarker { } }
namespace Events { internal static class NamespaceMarker { } }
