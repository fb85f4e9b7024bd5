/*
 * Enumerates named set-provider services, grouped by comments into lookup families. None is the
 * first member, so it is the zero value and the default of the enum.
 */
namespace Talrotro.FunctionBuilder.Metadata.Enumerations
{
    public enum SetProviderServices
    {
        None,

        /// <summary>
        /// Values are implicit and follow declaration order, so inserting a member shifts the
        /// number of every member after it; this matters wherever the numbers are stored.
        /// </summary>
        CalendarCodesService,
        CurrencyCodesService,
        RealtimeFieldsService,
        SecuritiesLookupAsyncService,

        FieldsLookupService,
        FieldsLookupTaskService,
        FieldsLookupAsyncService,

        BqlFieldsLookupAsyncService,

        SWPMFieldsLookupAsyncService,

        FieldOverridesLookupAsyncService,

        BqlFieldOverridesLookupAsyncService,

        UdFieldsLookupAsyncService,

        CurveSchemaService,

        // DTK-related services
        DtkServicesAsyncService,
        DtkDealTypesAsyncService,
        DtkParamsAsyncService,

        // Screener Services
        ScreenerAsyncService,
        ScreenerCriteriaAsyncService,

        // FxTk
        FxTkSourceLookupAsyncService,
        FxTkMarketTypeLookupAsyncService,
        FxapSourceMarketInfoRequest,
        FxapMarketTypeMarketInfoRequest,

        // Via

        ViaFieldsAsyncService,
        BrokerLookupAsyncService,
        LpGroupNameService,

        // Bchain
        BChainFieldsLookupAsyncService

    }
}
