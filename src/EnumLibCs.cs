/*
 * Declares the enumerations for field data types, the system that generated a package, a grid's
 * detail level, the element kinds of a product data package, and what a supplied password is used
 * for. No member sets an explicit value, so each member's number is its position counted from
 * zero, and each enum's default value is its first member. EnumMember comes from
 * System.Runtime.Serialization and marks each member as part of the data contract under its own
 * name. Inserting a member anywhere but the end renumbers everything after it, which changes any
 * integer already stored or compared.
 */
using System.Runtime.Serialization;

namespace PDXplorerDB
{
    /// <summary>
    /// NotSpecified is 0, so an unset DataType reads as NotSpecified. Counting on by position,
    /// Boolean is 1 and UriReference, the last member, is 15.
    /// </summary>
    public enum DataType {

        [EnumMember]
        NotSpecified,

        [EnumMember]
        Boolean,

        [EnumMember]
        DateTime,

        [EnumMember]
        DBID,

        [EnumMember]
        Decimal,

        [EnumMember]
        Double,

        [EnumMember]
        Enumeration,

        [EnumMember]
        FileHexHash,

        [EnumMember]
        GroupLabel,

        [EnumMember]
        IDREF,

        [EnumMember]
        InternalAttachment,

        [EnumMember]
        Housekeeping,

        [EnumMember]
        PDXpertReferenceId,

        [EnumMember]
        PUID,

        [EnumMember]
        String,

        [EnumMember]
        UriReference
    }


    /// <summary>
    /// Two unset states are kept apart here. NotInitialized is 0 and so is the default, while
    /// NotSpecified is 1 and must be assigned on purpose; NotClassified follows as 2.
    /// </summary>
    public enum GeneratorClass
    {

        [EnumMember]
        NotInitialized,

        [EnumMember]
        NotSpecified,

        [EnumMember]
        NotClassified,

        [EnumMember]
        AgileOracle,

        [EnumMember]
        ArasMinerva,

        [EnumMember]
        ArenaSolutions,

        [EnumMember]
        EOSDefenceSystems,

        [EnumMember]
        MasterControl,

        [EnumMember]
        OpenVision,

        [EnumMember]
        PDXpert,

        /// <summary>
        /// By position this member is 10, not 2, so casting the old files' value 2 straight to this
        /// enum gives NotClassified instead.
        /// </summary>
        [EnumMember]
        PDXpertOld, // is used in old PDXpert XMLs: <Parameter name="GeneratorClass"><Value>2</Value></Parameter>

        [EnumMember]
        PDXplorerDB,

        [EnumMember]
        PDXplorerEditor,

        [EnumMember]
        PhilipsElectronics,

        [EnumMember]
        PhilipsMedizinSysteme,

        [EnumMember]
        SAP,

        [EnumMember]
        Siemens
    }



    /// <summary>
    /// Summary is 0 and therefore the default; Detail is 1.
    /// </summary>
    public enum GridStyle // DataGrid's style
    {

        [EnumMember]
        Summary,

        [EnumMember]
        Detail
    }



    /// <summary>
    /// Most members come in pairs of a container and its entry, such as Items and Item or Approvers
    /// and Approver. ElementNotDefined is 0, so an unset value reads as undefined rather than as a
    /// real element.
    /// </summary>
    public enum PDXElement {

        [EnumMember]
        ElementNotDefined,

        [EnumMember]
        AdditionalAttribute,

        [EnumMember]
        AdditionalAttributes,

        [EnumMember]
        AffectedItem,

        [EnumMember]
        AffectedItems,

        [EnumMember]
        AlternateIdentifier,

        [EnumMember]
        AlternateIdentifiers,

        [EnumMember]
        AlternateItem,

        [EnumMember]
        AlternateItems,

        [EnumMember]
        ApprovedManufacturerList,

        [EnumMember]
        ApprovedManufacturerListItem,

        [EnumMember]
        ApprovedManufacturerListMarkup,

        /// <summary>
        /// Markup rows are split into a New and an Old member. Attachment and bill-of-material
        /// markups repeat the same split, each pair holding adjacent numbers.
        /// </summary>
        [EnumMember]
        ApprovedManufacturerListMarkupRowNew,

        [EnumMember]
        ApprovedManufacturerListMarkupRowOld,

        [EnumMember]
        ApprovedManufacturerListMarkups,

        [EnumMember]
        ApprovedSupplierList,

        [EnumMember]
        ApprovedSupplierListItem,

        [EnumMember]
        Approver,

        [EnumMember]
        Approvers,

        [EnumMember]
        AsBuiltProduct,

        [EnumMember]
        Attachment,

        [EnumMember]
        AttachmentMarkup,

        [EnumMember]
        AttachmentMarkupRowNew,

        [EnumMember]
        AttachmentMarkupRowOld,

        [EnumMember]
        AttachmentMarkups,

        [EnumMember]
        Attachments,

        [EnumMember]
        BillOfMaterial,

        [EnumMember]
        BillOfMaterialItem,

        [EnumMember]
        BillOfMaterialMarkup,

        [EnumMember]
        BillOfMaterialMarkupRowNew,

        [EnumMember]
        BillOfMaterialMarkupRowOld,

        [EnumMember]
        BillOfMaterialMarkups,

        [EnumMember]
        Change,

        [EnumMember]
        ChangeHistory,

        [EnumMember]
        ChangeHistoryItem,

        [EnumMember]
        Changes,

        [EnumMember]
        Characteristics,

        [EnumMember]
        Configuration,

        [EnumMember]
        Contact,

        [EnumMember]
        ContactRole,

        [EnumMember]
        ContactRoles,

        [EnumMember]
        Contacts,

        [EnumMember]
        EnumeratedCharacteristic,

        [EnumMember]
        History,

        [EnumMember]
        HistoryItem,

        [EnumMember]
        Item,

        [EnumMember]
        Items,

        [EnumMember]
        Lot,

        [EnumMember]
        ManufacturerPart,

        [EnumMember]
        ManufacturerParts,

        [EnumMember]
        MeasuredCharacteristic,

        [EnumMember]
        Packaging,

        [EnumMember]
        Process,

        [EnumMember]
        ProductDataeXchangePackage,

        [EnumMember]
        ProductInstance,

        [EnumMember]
        PublicDigitalCertificate,

        [EnumMember]
        RangedCharacteristic,

        [EnumMember]
        ReferenceDesignator,

        [EnumMember]
        ReferenceDesignators,

        [EnumMember]
        SerialNumberIdentification,

        [EnumMember]
        SerialNumberRange,

        [EnumMember]
        SerialNumbers,

        [EnumMember]
        SupplierPart,

        [EnumMember]
        SupplierParts,

        [EnumMember]
        TextualCharacteristic,

        [EnumMember]
        WorkOrder,

        /// <summary>
        /// PackageInfo is 66, one past WorkOrder at 65. From here on the members leave the
        /// alphabetical run, and anything added after ItemRelation keeps all earlier numbers
        /// unchanged.
        /// </summary>
        [EnumMember]
        PackageInfo,

        [EnumMember]
        SchemaVersion,

        [EnumMember]
        DatabaseEndElapsed,

        [EnumMember]
        ImportStatus,

        [EnumMember]
        AppRelease,

        [EnumMember]
        GeneratedBy,

        [EnumMember]
        AddAttrIndex,

        [EnumMember]
        BomRefDes,

        [EnumMember]
        ItemMaster,

        [EnumMember]
        ItemRelation
    }


    /// <summary>
    /// ToViewAsDecrypted is 0, so an unset UsePassword means viewing. The other three members take
    /// 1, 2 and 3 in declared order.
    /// </summary>
    public enum UsePassword // indicates whether the password string shall be used to ...
    {

        // shall be used to view an encrypted PDXV file as decrypted
        [EnumMember]
        ToViewAsDecrypted, 

        // shall be used to save an encrypted PDXV file as decrypted
        [EnumMember]
        ToSaveAsDecrypted, 

        // shall be used to save a decrypted PDXplorerDB item as encrypted PDXV
        [EnumMember]
        ToSaveAsEncrypted, 

        // shall be used to extract a decrypted PDX or PDXz file from a encrypted PDXV file
        [EnumMember]
        ToExtractDecryptedPDX 
    }
}
