// Namespaces that the first commit's files import but that supply none of the types they use.
// Each is declared empty so that its using directive compiles.

namespace innAuthLib.main
{
}

namespace innAuthLib.Utility
{
}

namespace zenraLix.PaymentProcessing.Manager.Processing
{
}

namespace zenraLix.PaymentProcessing.Manager.Core
{
}

namespace Cybersource.Processor
{
}

namespace Cybersource.Request
{
}

namespace ZenraLix.Components.PaymentGateWays
{
}
