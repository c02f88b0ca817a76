// Declares namespace Boo.Lang so the game's `using Boo.Lang;` lines compile; the game uses nothing from it directly.
namespace Boo.Lang { internal static class BooLangNamespace { } }
