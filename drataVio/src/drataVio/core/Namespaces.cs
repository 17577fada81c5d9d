// Namespaces that files import but that hold no type.
namespace drataVio.core.action { }
namespace drataVio.core.components { }
namespace drataVio.core.payment { }
namespace drataVio.core.persistency { }
namespace drataVio.core.utility { }
namespace drataVio.core.actions.failures { }
namespace drataVio.util { }
namespace drataVio.facebook { }
namespace drataVio.gamecenter { }
