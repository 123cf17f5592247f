/*
 * Checks that the promotion rotation cycles through thirteen distinct messages.
 */
using System.Linq;
using Xunit;

namespace PDXplorerDB.Tests
{
    public class PromotionMessageTests
    {
        [Fact]
        public void StatusText_RotatesAndWrapsAfterTheLastMessage()
        {
            var promotion = new PromotionMessage();
            string[] shown = Enumerable.Range(0, 14).Select(_ => promotion.GetNextMessage()).ToArray();
            Assert.Equal(13, shown.Take(13).Distinct().Count());
            // The fourteenth call repeats the first one and leaves MessageID back at 0.
            Assert.Equal(shown[0], shown[13]);
            Assert.Equal(0, promotion.MessageID);
        }
    }
}
