/*
 * Lists six dynamic parameter service kinds, all of them Fx variants.
 */
namespace Talrotro.FunctionBuilder.Metadata.Enumerations
{
    public enum DynamicParameterServicesEnum
    {
        FxForward,
        FxCurve,
        FxSwap,
        FxImpliedForward,
        FxImplied,
        FxImpliedSwap
    }
}
