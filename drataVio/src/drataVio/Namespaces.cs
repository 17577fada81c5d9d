// namespaces that files import but that hold nothing the code uses
namespace drataVio.infra { }
namespace drataVio.map.regions { }
