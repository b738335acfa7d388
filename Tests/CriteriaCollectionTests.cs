/*
 * Pins down the rules of CriteriaCollection: Add drops a null value, Remove throws on an index
 * outside the list, and the name indexer returns the first match or null.
 */
using System;
using SyviRel.XFramework;
using Xunit;

namespace SyviRel.Tests
{
    public class CriteriaCollectionTests
    {
        [Fact]
        public void AddSkipsNullValues()
        {
            CriteriaCollection criterias = new CriteriaCollection();
            criterias.Add("@Name", null);
            criterias.Add("@Id", 5);

            Assert.Equal(5, ((Criteria)Assert.Single(criterias)).Value);
        }

        [Fact]
        public void RemoveChecksTheIndex()
        {
            CriteriaCollection criterias = new CriteriaCollection();
            criterias.Add("@Id", 5);

            // With one item only index 0 is valid; both 1 and -1 must throw an Exception of
            // exactly that type, and the item stays until Remove(0) empties the list.
            Assert.Throws<Exception>(() => criterias.Remove(1));
            Assert.Throws<Exception>(() => criterias.Remove(-1));
            criterias.Remove(0);
            Assert.Empty(criterias);
        }

        [Fact]
        public void LookupByNameGivesTheFirstMatchOrNull()
        {
            CriteriaCollection criterias = new CriteriaCollection();
            criterias.Add("@Id", 1);
            criterias.Add("@Id", 2);

            Assert.Equal(1, criterias["@Id"].Value);
            Assert.Null(criterias["@Name"]);
        }
    }
}
