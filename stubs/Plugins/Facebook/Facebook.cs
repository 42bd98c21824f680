// Stand-in for the Facebook SDK's namespace Facebook.Unity, which GameBoot.cs imports and uses
// nothing from. An empty declaration; harmless beside types a later stand-in puts in it.
namespace Facebook.Unity { }
