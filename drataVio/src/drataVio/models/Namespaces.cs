// namespaces the model files import but that hold nothing the code uses
namespace drataVio.models.adt { }
namespace drataVio.models.i18n { }
namespace drataVio.models.farm { }
namespace drataVio.models.territory { }
namespace drataVio.models.server { }
