// imported by drataVio/models/Constants.cs; holds nothing the code uses
namespace models.components { }
