/*
 * Stands in for the Prime31 and UI2D sprite-system namespaces that the project's files import
 * without using any of their members. A namespace exists in a built assembly only through a type
 * in it, so each holds one empty internal marker class.
 */
namespace P31.Atrribution {
  internal static class NamespaceMarker { }
}

namespace P31Challenges {
  internal static class NamespaceMarker { }
}

namespace P31.Usf.Util {
  internal static class NamespaceMarker { }
}

namespace P31Utilities {
  internal static class NamespaceMarker { }
}

namespace P31.ObjectPooling.Extensions {
  internal static class NamespaceMarker { }
}

namespace UI2DAnimatedSpriteSystem {
  internal static class NamespaceMarker { }
}
