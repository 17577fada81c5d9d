// namespaces that files import but that hold nothing the code uses
namespace scene.map.patch { }
namespace scene.payment { }
namespace scene.storage { }
