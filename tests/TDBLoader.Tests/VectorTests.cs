/*
 * Tests Vector<T> as a list with a fixed capacity. Once Size reaches it, pushback fails, and Clear
 * zeroes the elements and leaves no room until SetSize gives a new size. ClassArraySet.Set fills
 * only the first slots of an array with separate new objects.
 */
using Xunit;

namespace TDBLoader.Tests
{
    public class VectorTests
    {
        [Fact]
        public void Pushback_StopsAtCapacity_AndClearEmptiesIt()
        {
            Vector<int> kVector = new Vector<int>(2);

            Assert.True(kVector.pushback(10));
            Assert.True(kVector.pushback(20));
            Assert.False(kVector.pushback(30));
            Assert.Equal(2u, kVector.Size());
            Assert.Equal(10, kVector[0u]);
            kVector[1] = 25;
            Assert.Equal(25, kVector[1u]);

            kVector.Clear();
            Assert.Equal(0u, kVector.Size());
            // After Clear, slot 0 reads as default(int) and pushback is refused.
            Assert.Equal(0, kVector[0]);
            Assert.False(kVector.pushback(40));

            // SetSize(1) allows exactly one more pushback, so 50 is refused.
            kVector.SetSize(1);
            Assert.True(kVector.pushback(40));
            Assert.False(kVector.pushback(50));
            Assert.Equal(40, kVector[0]);
        }

        [Fact]
        public void ClassArraySet_FillsTheFirstSlots()
        {
            StringClass[] akStrings = new StringClass[3];

            ClassArraySet<StringClass>.Set(akStrings, 2);

            Assert.NotNull(akStrings[0]);
            Assert.NotNull(akStrings[1]);
            Assert.NotSame(akStrings[0], akStrings[1]);
            Assert.Null(akStrings[2]);
        }
    }
}
