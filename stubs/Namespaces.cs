// Stand-ins for the Base_Tools_Library and Rocscience libraries: MaterialCollectionModel.cs
// imports these namespaces and uses nothing of them.
namespace Base_Tools_Library { }
namespace Rocscience { }
