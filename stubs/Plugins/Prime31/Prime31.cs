// Stands in for the Prime31 plug-ins' namespaces (Prime31, P31RestKit): the scripts only name them
// in `using` lines, so they exist and hold nothing.
namespace Prime31
{
}

namespace P31RestKit
{
}
