// Stand-in for System.Web.Optimization (not served by any registry): bundles keep their files,
// and Scripts.Render writes one script tag per file, unbundled and unminified.
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace System.Web.Optimization
{
    public class Bundle
    {
        internal readonly List<string> Files = new List<string>();

        public Bundle(string virtualPath)
        {
            Path = virtualPath;
        }

        public string Path { get; private set; }

        public Bundle Include(params string[] virtualPaths)
        {
            // Paths are kept as given, with no expansion of {version} or * wildcards as the real
            // Include does.
            Files.AddRange(virtualPaths);
            return this;
        }
    }

    public class ScriptBundle : Bundle
    {
        public ScriptBundle(string virtualPath) : base(virtualPath)
        {
        }
    }

    public class BundleCollection : List<Bundle>
    {
    }

    public static class BundleTable
    {
        public static readonly BundleCollection Bundles = new BundleCollection();
    }

    public static class Scripts
    {
        public static IHtmlString Render(params string[] paths)
        {
            var files = BundleTable.Bundles.Where(b => paths.Contains(b.Path)).SelectMany(b => b.Files);
            return new HtmlString(string.Concat(files.Select(f => "<script src=\"" + VirtualPathUtility.ToAbsolute(f) + "\"></script>\n")));
        }
    }
}
