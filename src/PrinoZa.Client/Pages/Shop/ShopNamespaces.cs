// Namespaces the shop files import; nothing in them is used yet.
namespace PrinoZa.Client.Events { }
namespace PrinoZa.Client.Pages.Components { }
namespace PrinoZa.Client.Pages.Components.Forms { }
