// Stand-in for the Facebook SDK: DecorationManager's using needs only the namespace; nothing of it is called.
namespace Facebook.Unity { }
