/*
 * Builds the plain XML wrapper that encloses an encrypted package, and handles three UI actions
 * that open external content. BuildOuterPdxXml returns one interpolated string with several parts:
 * a DOCTYPE holding the full element and attribute declarations, and a root element stamped with
 * the caller's package id and UTC time plus package and contact fields read from pkgMgr. It then
 * adds the encryption parameters, a single attachment entry describing the encrypted payload, and
 * one contact. The click and navigation handlers pass a folder path or a URL to the shell through
 * Process.Start, log any exception instead of letting it escape, and mark the event handled on
 * every path. The two link handlers build the same query string and differ only in how the release
 * string is formatted.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Navigation;

namespace PDXplorerDB {

    public partial class MainWindow : Window {

        /// <summary>
        /// Fills the template and returns it; nothing is written or validated here. packageId and
        /// nowUtc are inserted without escaping, so they must already be valid attribute text, and
        /// nowUtc serves as both the generation and the modification time. kdfSaltB64 and nonceB64
        /// are expected in Base64, whose characters need no escaping; together with the fixed
        /// AES-GCM 256 entry they give a reader what it needs to decrypt the attachment. Contact
        /// and package fields pass through SecurityElement.Escape, which turns ampersands, angle
        /// brackets, quotes and apostrophes into entities, so 'A&amp;B' becomes 'A&amp;amp;B'.
        /// Attachment size and checksum are read from pkgMgr at call time.
        /// </summary>
        private string BuildOuterPdxXml(
            string packageId,
            string nowUtc,
            string kdfSaltB64,
            string nonceB64
        ) {
            // In this verbatim interpolated string a doubled quote emits one quote, and any
            // literal brace added to the DTD or markup must be doubled or it becomes an
            // interpolation hole. The internal DTD lets a validating reader check the wrapper on
            // its own. The root's children follow the declared content order of
            // AdditionalAttributes, then Attachments, then Contacts, and swapping them breaks
            // validity. The Contact's ID repeats originatedByContactUniqueIdentifier, so that
            // IDREF resolves. The generated_by instruction splits ApplicationRelease on dots and
            // needs at least four parts: 'a.b.c.d' renders as 'a.b/c.d', while fewer parts throw
            // IndexOutOfRangeException.
            string wrapperXml =
            $@"<?xml version=""1.0"" encoding=""utf-8""?>
<!DOCTYPE ProductDataeXchangePackage [

<!ELEMENT AdditionalAttribute EMPTY>
<!ATTLIST AdditionalAttribute 
name CDATA #REQUIRED
value CDATA #REQUIRED
dimension CDATA #IMPLIED
dataType (String | Boolean | Float | Double | Decimal | DateTime | Binary | UriReference | Other ) #IMPLIED
dataTypeOther CDATA #IMPLIED
description CDATA #IMPLIED 
>

<!ELEMENT AdditionalAttributes (AdditionalAttribute+)>
<!ATTLIST AdditionalAttributes  groupLabel CDATA  #REQUIRED >

<!ELEMENT AffectedItems (AffectedItem+)>

<!ELEMENT AffectedItem (AdditionalAttributes* , BillOfMaterialMarkups? , ApprovedManufacturerListMarkups? , AttachmentMarkups?)>
<!ATTLIST AffectedItem 
itemIdentifier CDATA #REQUIRED
itemUniqueIdentifier IDREF #IMPLIED
description CDATA #IMPLIED
newRevision CDATA #REQUIRED
globalLifeCyclePhaseCode (Design | Preliminary | Prototype | Pilot | Conditional | Production | Pending | Inactive | Unqualified | Disqualified | Obsolete |Other) #IMPLIED
globalLifeCyclePhaseCodeOther CDATA #IMPLIED
effectiveDate CDATA #REQUIRED
oldRevision CDATA #IMPLIED
obsoleteDate CDATA #REQUIRED
disposition CDATA #IMPLIED
manufacturingSite CDATA #IMPLIED
>

<!ELEMENT AlternateItems (AlternateItem+)>

<!ELEMENT AlternateItem (AdditionalAttributes*)>
<!ATTLIST AlternateItem  
itemIdentifier CDATA #IMPLIED
itemUniqueIdentifier IDREF #REQUIRED
globalPreferredStatusCode CDATA #IMPLIED 
>

<!ELEMENT ApprovedManufacturerListItem (AdditionalAttributes* , AlternateIdentifiers?)>
<!ATTLIST ApprovedManufacturerListItem 
manufacturerPartIdentifier CDATA #REQUIRED
manufacturerPartUniqueIdentifier IDREF #IMPLIED
manufacturedBy CDATA #IMPLIED
manufacturerContactUniqueIdentifier IDREF #IMPLIED
globalPreferredStatusCode CDATA #IMPLIED
globalManufacturerPartStatusCode (Approved | QualityHold | UnderQualification | Unqualified | Disqualified | Obsolete | Nonpreferred | Conditional | Reference | Other) #IMPLIED
globalManufacturerPartStatusCodeOther CDATA #IMPLIED
description CDATA #IMPLIED
>

<!ELEMENT ApprovedManufacturerListMarkups (ApprovedManufacturerListMarkup+)>

<!ELEMENT ApprovedManufacturerListMarkup (ApprovedManufacturerListMarkupRowOld? , ApprovedManufacturerListMarkupRowNew?)>
<!ATTLIST ApprovedManufacturerListMarkup  globalMarkupTypeCode  (Add | Modify | Delete | NoChange )  #REQUIRED >

<!ELEMENT ApprovedManufacturerList (ApprovedManufacturerListItem+)>

<!ELEMENT ApprovedManufacturerListMarkupRowNew (ApprovedManufacturerListItem)>

<!ELEMENT ApprovedManufacturerListMarkupRowOld (ApprovedManufacturerListItem)>

<!ELEMENT Attachments (Attachment+)>

<!ELEMENT Attachment (AdditionalAttributes*)> 
<!ATTLIST Attachment 
isFileIn (Yes | No) #IMPLIED
universalResourceIdentifier CDATA #REQUIRED
fileIdentifier CDATA #IMPLIED
referenceName CDATA #IMPLIED
globalMimeTypeQualifierCode CDATA #IMPLIED
fileSize CDATA #IMPLIED
attachmentModificationDate CDATA #IMPLIED
versionIdentifer CDATA #IMPLIED
checkSum CDATA #IMPLIED
description CDATA #IMPLIED
>

<!ELEMENT AttachmentMarkups (AttachmentMarkup+)>

<!ELEMENT AttachmentMarkup (AttachmentMarkupRowOld? , AttachmentMarkupRowNew?)>
<!ATTLIST AttachmentMarkup  globalMarkupTypeCode  (Add | Modify | Delete | NoChange )  #REQUIRED >

<!ELEMENT AttachmentMarkupRowNew (Attachment)>

<!ELEMENT AttachmentMarkupRowOld (Attachment)>

<!ELEMENT ApprovedSupplierList (ApprovedSupplierListItem+)>

<!ELEMENT ApprovedSupplierListItem (AdditionalAttributes* , AlternateIdentifiers?)> 
<!ATTLIST ApprovedSupplierListItem 
supplierPartIdentifier CDATA #REQUIRED
supplierPartUniqueIdentifier ID #IMPLIED
suppliedBy CDATA #IMPLIED
supplierPartContactUniqueIdentifier IDREF #IMPLIED
globalSupplierPartStatusCode CDATA #IMPLIED
comments CDATA #IMPLIED
>

<!ELEMENT BillOfMaterial (BillOfMaterialItem+)>

<!ELEMENT BillOfMaterialItem (AdditionalAttributes* , ReferenceDesignators? , AlternateItems? , SerialNumbers?)> 
<!ATTLIST BillOfMaterialItem 
proprietarySequenceIdentifier CDATA #IMPLIED
billOfMaterialItemIdentifier CDATA #IMPLIED
billOfMaterialItemUniqueIdentifier IDREF #IMPLIED
revisionIdentifier CDATA #IMPLIED
description CDATA #IMPLIED
itemQuantity CDATA #IMPLIED
globalProductQuantityTypeCode (PerAssembly | PerSetup | AsNeeded | Shrinkage | Other) #IMPLIED
globalProductQuantityTypeCodeOther CDATA #IMPLIED
globalBillOfMaterialTypeCode (DirectMaterial | IndirectMaterial | Subassembly | PhantomSubassembly | EndProduct | Kit | Setup | AsNeeded | Reference | Nontangible | Other ) #IMPLIED
globalBillOfMaterialTypeCodeOther CDATA #IMPLIED
notes CDATA #IMPLIED
isSerializationRequired (Yes | No) #IMPLIED
>

<!ELEMENT BillOfMaterialMarkups (BillOfMaterialMarkup+)>

<!ELEMENT BillOfMaterialMarkup (BillOfMaterialMarkupRowOld? , BillOfMaterialMarkupRowNew?)>
<!ATTLIST BillOfMaterialMarkup  globalMarkupTypeCode  (Add | Modify | Delete | NoChange ) #REQUIRED >

<!ELEMENT BillOfMaterialMarkupRowNew (BillOfMaterialItem)>

<!ELEMENT BillOfMaterialMarkupRowOld (BillOfMaterialItem)>

<!ELEMENT Changes (Change+)>

<!ELEMENT Change (AdditionalAttributes* , History? , Attachments? , Approvers? , AffectedItems?)>
<!ATTLIST Change  
changeNumber CDATA #REQUIRED
changeType CDATA #IMPLIED
changeSubType CDATA #IMPLIED
revisionIdentifier CDATA #IMPLIED
changeOwnerName CDATA #IMPLIED
changeOwnerContactUniqueIdentifier IDREF #IMPLIED
globalEngineeringChangeStatusCode (IssueIdentified | 
ChangeRequested | UnderInvestigation | ChangeOrderProposed | 
ApprovalPending | OnHold | Approved | Cancelled | Rejected | 
Completed | Released | Implemented | Other) #IMPLIED
globalEngineeringChangeStatusCodeOther CDATA #IMPLIED
changeStatusDate CDATA #IMPLIED
changeOriginatedByName CDATA #IMPLIED
changeOriginatedByContactUniqueIdentifier IDREF #IMPLIED
changeOriginationDate CDATA #IMPLIED
requestReason CDATA #IMPLIED
changeReason CDATA #IMPLIED
description CDATA #IMPLIED
changeRequestDescription CDATA #IMPLIED
workflow CDATA #IMPLIED
>

<!ELEMENT ChangeHistory (ChangeHistoryItem+)>

<!ELEMENT ChangeHistoryItem (AdditionalAttributes*)> 
<!ATTLIST ChangeHistoryItem 
changeNumber CDATA #REQUIRED
changeType CDATA #IMPLIED
globalEngineeringChangeStatusCode (IssueIdentified | ChangeRequested | UnderInvestigation | ChangeOrderProposed | ApprovalPending | OnHold | Approved | Rejected | Completed | Released | Implemented | Other) #IMPLIED
globalEngineeringChangeStatusCodeOther CDATA #IMPLIED
description CDATA #IMPLIED
proposedRevision CDATA #IMPLIED
revisionIdentifier CDATA #IMPLIED
globalLifeCyclePhaseCode (Design | Preliminary | Prototype | Pilot | Conditional | Production | Pending | Inactive | Unqualified | Disqualified | Obsolete | Other) #IMPLIED
globalLifeCyclePhaseCodeOther CDATA #IMPLIED
releasedDate CDATA #IMPLIED
incorporatedDate CDATA #IMPLIED
effectiveDate CDATA #IMPLIED
obsoleteDate CDATA #IMPLIED
>

<!ELEMENT Characteristics (MeasuredCharacteristic* , RangedCharacteristic* , EnumeratedCharacteristic* , TextualCharacteristic*)>
<!ATTLIST Characteristics  category CDATA  #REQUIRED >

<!ELEMENT MeasuredCharacteristic EMPTY>
<!ATTLIST MeasuredCharacteristic
measuredCharacteristicName CDATA #IMPLIED
measuredCharacteristicValue CDATA #IMPLIED
engineeringUnitOfMeasure CDATA #IMPLIED
engineeringNegativeTolerance CDATA #IMPLIED
engineeringPositiveTolerance CDATA #IMPLIED
definitionSource CDATA #IMPLIED
>

<!ELEMENT RangedCharacteristic EMPTY>
<!ATTLIST RangedCharacteristic 
rangedCharacteristicName CDATA #IMPLIED
rangedCharacteristicLowerValue CDATA #IMPLIED
rangedCharacteristicUpperValue CDATA #IMPLIED
engineeringUnitOfMeasure CDATA #IMPLIED
engineeringNegativeTolerance CDATA #IMPLIED
engineeringPositiveTolerance CDATA #IMPLIED
definitionSource CDATA #IMPLIED
>

<!ELEMENT EnumeratedCharacteristic EMPTY>
<!ATTLIST EnumeratedCharacteristic 
enumeratedCharacteristicName CDATA #IMPLIED
enumeratedCharacteristicValue CDATA #IMPLIED
definitionSource CDATA #IMPLIED
>
  
<!ELEMENT TextualCharacteristic EMPTY>
<!ATTLIST TextualCharacteristic 
textualCharacteristicName CDATA #IMPLIED
textualCharacteristicValue CDATA #IMPLIED
definitionSource CDATA #IMPLIED
>
  
<!ELEMENT Contacts (Contact+)>

<!ELEMENT Contact (AdditionalAttributes* , History? , Attachments? , ContactRoles* , PublicDigitalCertificate*)> 
<!ATTLIST Contact 
contactName CDATA #REQUIRED
contactUniqueIdentifier ID #REQUIRED
contactIdentifier CDATA #REQUIRED
contactStatus CDATA #IMPLIED
emailAddress CDATA #IMPLIED
telephoneNumber CDATA #IMPLIED
facsimileNumber CDATA #IMPLIED
businessName CDATA #IMPLIED
universalResourceIdentifier CDATA #IMPLIED
department CDATA #IMPLIED
globalBusinessIdentifier CDATA #IMPLIED
globalLocationIdentifier CDATA #IMPLIED
postOfficeBoxIdentifier CDATA #IMPLIED
addressLine1 CDATA #IMPLIED
addressLine2 CDATA #IMPLIED
addressLine3 CDATA #IMPLIED
cityName CDATA #IMPLIED
regionName CDATA #IMPLIED
nationalPostalCode CDATA #IMPLIED
globalCountryCode CDATA #IMPLIED
isTopLevel (Yes | No ) #IMPLIED
globalPartnerClassificationCode (Carrier | Distributor | EndUser | EndUserGovernment | Financier | Manufacturer | Retailer | Shopper | FreightForwarder | Broker | CustomsBroker | Warehouser | DistributionCenter | ContractManufacturer | Reseller | OriginalEquipmentManufacturer | Other) #IMPLIED
globalPartnerClassificationCodeOther CDATA #IMPLIED
globalPartnerSubClassificationCode CDATA #IMPLIED
>

<!ELEMENT History (HistoryItem+)>

<!ELEMENT HistoryItem (AdditionalAttributes*)>
<!ATTLIST HistoryItem 
modificationDate CDATA #REQUIRED
action CDATA #REQUIRED
userName CDATA #REQUIRED
userContactUniqueIdentifier IDREF #IMPLIED
revisionIdentifier CDATA #IMPLIED
historyItemStatus CDATA #IMPLIED
details CDATA #IMPLIED
comments CDATA #IMPLIED
>

<!ELEMENT Items (Item+)>

<!ELEMENT Item (AdditionalAttributes* , BillOfMaterial? , ApprovedManufacturerList? , History? , Attachments? , ChangeHistory? , Characteristics? , AlternateItems? , SerialNumbers? , AlternateIdentifiers?)>
<!ATTLIST Item 
itemIdentifier CDATA #REQUIRED
itemUniqueIdentifier ID #REQUIRED
itemClassification CDATA #IMPLIED
globalProductTypeCode CDATA #IMPLIED
revisionIdentifier CDATA #IMPLIED
globalLifeCyclePhaseCode (Design | Preliminary | Prototype | Pilot | Conditional | Production | Pending | Inactive | Unqualified | Disqualified | Obsolete | Other) #IMPLIED
globalLifeCyclePhaseCodeOther CDATA #IMPLIED
versionIdentifer CDATA #IMPLIED
revisionReleasedDate CDATA #IMPLIED
revisionIncorporatedDate CDATA #IMPLIED
description CDATA #IMPLIED
ownerName CDATA #IMPLIED
ownerContactUniqueIdentifier IDREF #IMPLIED
proprietaryProductFamily CDATA #IMPLIED
category CDATA #IMPLIED
globalProductUnitOfMeasureCode CDATA #IMPLIED
makeBuy (Make | Buy | Consigned | VendorManaged | Subcontracted | Unspecified | Other ) #IMPLIED
makeBuyOther CDATA #IMPLIED
isSerializationRequired (Yes | No) #IMPLIED
isCertificationRequired (Yes | No) #IMPLIED
isTopLevel (Yes | No ) #IMPLIED
minimumShippableRevision CDATA #IMPLIED
>

<!ELEMENT ManufacturerParts (ManufacturerPart+)>

<!ELEMENT ManufacturerPart (AdditionalAttributes* , ApprovedSupplierList? , History? , Attachments? , AlternateIdentifiers?)>
<!ATTLIST ManufacturerPart 
 manufacturerPartIdentifier CDATA #REQUIRED
 manufacturerPartUniqueIdentifier ID #IMPLIED
 manufacturerName CDATA #REQUIRED
 manufacturerContactUniqueIdentifier IDREF #IMPLIED
 manufacturerPartType CDATA #IMPLIED
 globalManufacturerPartStatusCode (Approved | 
 QualityHold | 
 UnderQualification | 
 Unqualified | 
 Disqualified | 
 Obsolete | 
 Nonpreferred | 
 Conditional | 
 Reference |
 Other ) #IMPLIED
 globalManufacturerPartStatusCodeOther CDATA #IMPLIED
 description CDATA #IMPLIED
 owner CDATA #IMPLIED
 ownerContactUniqueIdentifier IDREF #IMPLIED
 referenceNotes CDATA #IMPLIED
 isTopLevel (Yes | No ) #IMPLIED >

<!ELEMENT ProductDataeXchangePackage (AdditionalAttributes* , Items? , Changes? , ManufacturerParts? , SupplierParts? , History? , Attachments? , Contacts? , AsBuiltProduct*)>

<!ATTLIST ProductDataeXchangePackage 
thisDocumentIdentifier CDATA #REQUIRED
thisDocumentGenerationDateTime CDATA #REQUIRED
thisDocumentModificationDateTime CDATA #REQUIRED
originatedByContactName CDATA #IMPLIED
originatedByContactUniqueIdentifier IDREF #IMPLIED
packageType CDATA #IMPLIED
dataSource CDATA #IMPLIED
thisDocumentCopyright CDATA #IMPLIED
description CDATA #IMPLIED
>

<!ELEMENT ReferenceDesignators (ReferenceDesignator+)>

<!ELEMENT ReferenceDesignator EMPTY>
<!ATTLIST ReferenceDesignator  referenceDesignatorName CDATA  #REQUIRED > 

<!ELEMENT SerialNumbers (SerialNumberRange* , SerialNumberIdentification*)>

<!ELEMENT SerialNumberRange EMPTY>
<!ATTLIST SerialNumberRange 
sequenceNumber    CDATA     #IMPLIED
firstSerialNumber CDATA     #REQUIRED
lastSerialNumber  CDATA     #IMPLIED
increment         CDATA     #IMPLIED
>

<!ELEMENT Approvers (Approver+)>

<!ELEMENT Approver (AdditionalAttributes*)>
<!ATTLIST Approver 
approverName CDATA #REQUIRED
approverContactUniqueIdentifier IDREF #IMPLIED
globalApproverTypeCode (Required | Optional | Informational | Other ) #REQUIRED
globalApproverTypeCodeOther CDATA #IMPLIED
globalEngineeringChangeResponseCode (Approve | Reject | Waive | ApproveWithConditions | ForwardToAnotherParty | Other) #IMPLIED
globalEngineeringChangeResponseCodeOther CDATA #IMPLIED
approvedDate CDATA #IMPLIED
comments CDATA #IMPLIED
alternateApproverName CDATA #IMPLIED
alternateApproverContactUniqueIdentifier IDREF #IMPLIED
workflow CDATA #IMPLIED
approverWorkflowStatus CDATA #IMPLIED
>

<!ELEMENT SupplierParts (SupplierPart+)>

<!ELEMENT SupplierPart (AdditionalAttributes* , History? , Attachments?)>
<!ATTLIST SupplierPart 
supplierPartIdentifier CDATA #REQUIRED
supplierPartUniqueIdentifier ID #IMPLIED
supplierName CDATA #REQUIRED
supplierContactUniqueIdentifier IDREF #IMPLIED
supplierPartType CDATA #IMPLIED
globalSupplierPartStatusCode CDATA #IMPLIED
description CDATA #IMPLIED
ownerName CDATA #IMPLIED
ownerContactUniqueIdentifier IDREF #IMPLIED
globalReturnProductInstructionCode CDATA #IMPLIED
isTopLevel (Yes | No ) #IMPLIED
referenceNotes CDATA #IMPLIED
>

<!ELEMENT AsBuiltProduct (ProductInstance* , AdditionalAttributes*)>
<!ATTLIST AsBuiltProduct 
globalProductIdentifier CDATA #REQUIRED
asBuiltProductQuantity CDATA #REQUIRED
manufacturerUnitOfMeasure CDATA #IMPLIED
customerIdentifier CDATA #IMPLIED
customerProductNumber CDATA #IMPLIED
primaryIdentifier CDATA #IMPLIED
secondaryIdentifier CDATA #IMPLIED
isTopLevel (Yes | No ) #IMPLIED
>

<!ELEMENT ProductInstance (AdditionalAttributes* , Configuration* , Lot* , WorkOrder* , Packaging* , Process*)>
<!ATTLIST ProductInstance 
itemIdentifier CDATA #REQUIRED
itemUniqueIdentifier IDREF #IMPLIED
manufacturerName CDATA #IMPLIED
proprietaryProductFamily CDATA #IMPLIED
globalProductIdentifier CDATA #IMPLIED
forecastProductIdentifer CDATA #IMPLIED
productRevision CDATA #IMPLIED
productVersion CDATA #IMPLIED
description CDATA #IMPLIED
globalBusinessIdentifier CDATA #IMPLIED
globalLocationIdentifier CDATA #IMPLIED
globalCountryCode CDATA #IMPLIED
purchaseOrder CDATA #IMPLIED
purchaseOrderLineItem CDATA #IMPLIED
authorizationLineItem CDATA #IMPLIED
customerPart CDATA #IMPLIED
customerRevision CDATA #IMPLIED
customerVersion CDATA #IMPLIED
customerSerial CDATA #IMPLIED
materialIdentifier CDATA #REQUIRED
sequenceNumber CDATA #IMPLIED
manufacturingPartStatus CDATA #IMPLIED
buildDate CDATA #REQUIRED
traceabilityType CDATA #IMPLIED
proprietarySerialIdentifier CDATA #IMPLIED
>

<!ELEMENT Configuration EMPTY>
<!ATTLIST Configuration 
configurationType CDATA #REQUIRED
configurationData CDATA #REQUIRED 
>

<!ELEMENT Lot EMPTY>
<!ATTLIST Lot 
globalProductIdentifier CDATA #IMPLIED
globalBusinessIdentifier CDATA #IMPLIED
lotType CDATA #REQUIRED
lotNumber CDATA #REQUIRED
lotQuantity CDATA #IMPLIED
manufacturerUnitOfMeasure CDATA #IMPLIED
globalCountryCode CDATA #IMPLIED
referenceDesignator CDATA #IMPLIED
>

<!ELEMENT WorkOrder EMPTY>
<!ATTLIST WorkOrder 
manufacturingWorkOrderType CDATA #REQUIRED
manufacturingWorkOrderNumber CDATA #REQUIRED 
> 

<!ELEMENT Packaging EMPTY>
<!ATTLIST Packaging 
packagingUniqueIdentifier CDATA #REQUIRED
cartonIdentifier CDATA #IMPLIED
palletIdentifier CDATA #IMPLIED 
>
 
<!ELEMENT Process EMPTY>
<!ATTLIST Process 
stepIdentifier CDATA #REQUIRED
processDateTime CDATA #IMPLIED
operation CDATA #IMPLIED
resource CDATA #IMPLIED
router CDATA #IMPLIED
>
 
<!ELEMENT AlternateIdentifier EMPTY>
<!ATTLIST AlternateIdentifier 
alternateIdentifierNumber CDATA #IMPLIED
description CDATA #IMPLIED 
>
 
<!ELEMENT AlternateIdentifiers (AlternateIdentifier+)>

<!ELEMENT ContactRoles (ContactRole*)>
<!ATTLIST ContactRoles groupLabel CDATA #REQUIRED >
 
<!ELEMENT ContactRole (GroupRole*)>
<!ATTLIST ContactRole groupRoleDescription CDATA #IMPLIED >
 
<!ELEMENT Role (#PCDATA)>

<!ELEMENT GroupRole EMPTY>
<!ATTLIST GroupRole 
role CDATA #REQUIRED
isAlternate (Yes | No) #REQUIRED
description CDATA #IMPLIED 
>

<!ELEMENT PublicDigitalCertificate EMPTY>
<!ATTLIST PublicDigitalCertificate publicDigitalCertificate CDATA #REQUIRED
trustedRoot CDATA #IMPLIED
trustedRootURI CDATA #IMPLIED
>
 
<!ELEMENT SerialNumberIdentification EMPTY>
<!ATTLIST SerialNumberIdentification 
sequenceNumber CDATA #IMPLIED
proprietarySerialIdentifier CDATA #IMPLIED 
>]>
<?pdx_version 1.0?>
<?generated_by VALMENO Solutions Inc/PDXplorerDB/{GlobalVar.ApplicationRelease.Split('.')[0]}.{GlobalVar.ApplicationRelease.Split('.')[1]}/{GlobalVar.ApplicationRelease.Split('.')[2]}.{GlobalVar.ApplicationRelease.Split('.')[3]}?>
<ProductDataeXchangePackage
  thisDocumentIdentifier=""{packageId}""
  thisDocumentGenerationDateTime=""{nowUtc}""
  thisDocumentModificationDateTime=""{nowUtc}""
  originatedByContactName=""{System.Security.SecurityElement.Escape(pkgMgr.PkgContactName)}""
  originatedByContactUniqueIdentifier=""{System.Security.SecurityElement.Escape(pkgMgr.PkgContactId)}""
  packageType=""{System.Security.SecurityElement.Escape(pkgMgr.PkgPackageType)}""
  dataSource=""{System.Security.SecurityElement.Escape(pkgMgr.PkgDataSource)}""
  thisDocumentCopyright=""{System.Security.SecurityElement.Escape(pkgMgr.PkgCopyright)}""
  description=""{TextUtilities.GetStringResource("OuterPdxDescription", CaseStyle.NoChange)}""
  >
 <AdditionalAttributes groupLabel=""Encryption"">
  <AdditionalAttribute name=""Cipher"" value=""AES-GCM"" dimension=""256"" dataType=""Binary""/>
  <AdditionalAttribute name=""KdfSalt"" value=""{kdfSaltB64}"" dataType=""Binary""/>
  <AdditionalAttribute name=""Nonce"" value=""{nonceB64}"" dataType=""Binary""/>
 </AdditionalAttributes>
 <Attachments>
  <Attachment
    isFileIn=""Yes""
    universalResourceIdentifier=""file://encrypted.pdx""
    fileIdentifier=""encrypted.pdx""
    referenceName=""encrypted.pdx""
    globalMimeTypeQualifierCode=""application/octet-stream""
    fileSize=""{pkgMgr.PkgFileBytes}""
    checkSum=""{pkgMgr.PkgFileMD5Digest}""
    description=""{TextUtilities.GetStringResource("OuterPdxDescription", CaseStyle.NoChange)}""
    />
 </Attachments>
 <Contacts>
  <Contact contactName=""{System.Security.SecurityElement.Escape(pkgMgr.PkgContactName)}"" contactUniqueIdentifier=""{System.Security.SecurityElement.Escape(pkgMgr.PkgContactId)}"" contactIdentifier=""{System.Security.SecurityElement.Escape(pkgMgr.PkgContactId)}""/>
 </Contacts>
</ProductDataeXchangePackage>";

            // The text is returned unparsed, so a bad value or a slip in the template shows up
            // only when a reader loads it. The declaration names utf-8, so whatever writes this
            // string out has to encode it as UTF-8 for the bytes and the declaration to agree.
            return wrapperXml;
        }
        #region Content Opener Handling Methods
        /// <summary>
        /// Opens pkgMgr.WorkingDirectory in a shell folder window by starting explorer with the
        /// path as its argument string. The handler does not wait for the window to appear. A
        /// failure to start the process is logged and dropped rather than shown to the user, and
        /// the click counts as handled in either case.
        /// </summary>
        private void OpenWorkingFolder_Click(object sender, RoutedEventArgs e) {
            try {
                // The path goes through as given, without quoting or checking that the directory
                // exists; any error comes back as an exception from Process.Start.
                Process.Start("explorer.exe", pkgMgr.WorkingDirectory);
            } catch (Exception ex) {
                // Logging instead of rethrowing keeps the exception off the WPF dispatcher, where
                // an unhandled exception could end the application.
                Log.Error(ex);
            } finally {
                // Set in finally so the routed click stops bubbling to parent elements whether the
                // launch succeeded or threw.
                e.Handled = true;
            }
        }
        /// <summary>
        /// Opens the release-information link in the default browser. It appends a query with s set
        /// to pdr, r set to ApplicationRelease in its dotted form, and h set to the result of
        /// GetSourceGeneratorUriSafe for the package's generator values. For a link whose
        /// AbsoluteUri is U and a release 'a.b.c.d', the target becomes
        /// 'U?s=pdr&amp;r=a.b.c.d&amp;h=' followed by that result. The query is joined with a
        /// literal '?', so the link's own URI is expected to carry no query.
        /// </summary>
        private void AppReleaseLink_RequestNavigate(object sender, RequestNavigateEventArgs e) {
            // Everything inside, including building the URL and calling GetSourceGeneratorUriSafe,
            // is covered by the catch below, so a bad value only produces a log entry.
            try {
                // UseShellExecute = true lets the default browser open the URL. On .NET it
                // defaults to false, which would make Process.Start try to run the URL as an
                // executable.
                Process.Start(new ProcessStartInfo(string.Format("{0}?s=pdr&r={1}&h={2}", e.Uri.AbsoluteUri, GlobalVar.ApplicationRelease, PackageUtilities.GetSourceGeneratorUriSafe(pkgMgr.PdxPackageGenerator, pkgMgr.PackageGeneratorName))) { UseShellExecute = true });
            } catch (Exception ex) {
                // Failures to start the browser are logged and swallowed, the same way as in
                // OpenWorkingFolder_Click.
                Log.Error(ex);
            } finally {
                // Marking RequestNavigate handled stops it from routing on to any enclosing
                // navigation host, which could otherwise try to navigate to the bare URI itself
                // after the browser has already been started.
                e.Handled = true;
            }
        }
        /// <summary>
        /// Performs the same launch as AppReleaseLink_RequestNavigate, with one difference: the
        /// release in r has its dots removed, so 'a.b.c.d' is sent as 'abcd'. The help link
        /// therefore carries a compact release code rather than the dotted form, and the page it
        /// reaches has to expect that format.
        /// </summary>
        private void OnlineHelpLink_RequestNavigate(object sender, RequestNavigateEventArgs e) {
            try {
                Process.Start(new ProcessStartInfo(string.Format("{0}?s=pdr&r={1}&h={2}", e.Uri.AbsoluteUri, GlobalVar.ApplicationRelease.Replace(".", string.Empty), PackageUtilities.GetSourceGeneratorUriSafe(pkgMgr.PdxPackageGenerator, pkgMgr.PackageGeneratorName))) { UseShellExecute = true });
            } catch (Exception ex) {
                // Logged and dropped like the other handlers, so a failed launch leaves the window
                // unaffected.
                Log.Error(ex);
            } finally {
                // Handled on every path, for the same routing reason as the release link.
                e.Handled = true;
            }
        }
#endregion
    }
}
