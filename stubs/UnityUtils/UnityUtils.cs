// Stand-in for the UnityUtils helper library: the scripts import its namespace; nothing of it is called.
namespace UnityUtils {}
