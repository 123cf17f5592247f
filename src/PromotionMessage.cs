/*
 * Hands out a fixed list of promotional text lines one at a time, cycling through them in order.
 * The constructor fills the list and sets the index to -1, so the first GetNextMessage call
 * returns the first entry. Each later call advances the shared index and wraps to the start after
 * the last entry.
 */
namespace PDXplorerDB
{
  /// <summary>
  /// Rotating marketing message.
  /// </summary>
  internal class PromotionMessage
  {
    private string[] promoMsg;

    public PromotionMessage()
    {
      // Initialize paid version messages
      promoMsg = new string[]{
        "PDXpert® PLM: Simple, flexible product lifecycle management software for growing companies",
        "PDXpert® PLM: Quickly find parts, documents and files using powerful free-form text search",
        "PDXpert® PLM: Review and approve design changes using custom workflow",
        "PDXpert® PLM: Easy revision control and viewing of your product design files",
        "PDXpert® PLM: Identify your approved source parts and include supplier datasheets",
        "PDXpert® PLM: Prevent unapproved changes to your product data",
        "PDXpert® PLM: Custom attributes and ODBC views support your CAD and MRP systems",
        "PDXpert® PLM: BOM editor simplifies markup and release, and shows complete BOM history",
        "PDXpert® PLM: Flexible full-function and low-cost read-only user accounts (subscription or perpetual)",
        "PDXpert® PLM: Export PDX design packages for your supply chain partners",
        "PDXpert® PLM: Faster, more secure and less expensive than public cloud-based alternatives",
        "PDXpert® PLM: Import your existing data (BOMs/suppliers/files) without expensive consultants",
        "PDXpert® PLM: Download a free, fully-functional evaluation at www.product-vendor.example",
      };

      this.MessageID = -1;
    }

    public string GetNextMessage()
    {
      // From the initial -1 the first call yields 0; with 13 entries, index 12 becomes (12 + 1) %
      // 13 = 0, restarting the rotation.
      this.MessageID = (this.MessageID + 1) % promoMsg.Length;
      return promoMsg[this.MessageID];
    }

    /// <summary>
    /// Index of the message last returned; setting it changes where the next call continues.
    /// </summary>
    public int MessageID { get; set; }

  }
}
