/*
 * Checks model rules without the app or server. A label id splits into a reference and a support
 * index, support quantities round up into totals in both the core and DalraRel models, and enum
 * names and trip sides convert exactly.
 */
using IMSCoreLib;
using IMSCoreLib.Models;
using Xunit;

namespace IMSClient.Tests
{
    public class ModelRulesTests
    {
        [Theory]
        [InlineData("1234.5", "1234", "5")]
        [InlineData("1234", null, null)]
        [InlineData("1.2.3", null, null)]
        [InlineData(" ", null, null)]
        public void LabelIdSplitsIntoReferenceAndIndexTogether(string idLabel, string idRif, string idx)
        {
            // Both parts come back null together unless the id is exactly one dot-separated pair,
            // as with "1234", "1.2.3" and a blank.
            Assert.Equal(idRif, LabelModel.GetIDRiferimento(idLabel));
            Assert.Equal(idx, LabelModel.GetIdxSupporto(idLabel));
        }

        [Fact]
        public void SupportTotalsRoundEachKindUpAndLeaveColliOut()
        {
            // 1.2 rounds up to 2 and 0.5 up to 1, while 3 stays 3: 6 in all and 3 without colli.
            // The null and zero kinds get no key in ValuesInt.
            var core = new QtaSupporti(1.2, 0.5, 3, null, 0, null);
            Assert.Equal(6, core.TotSupporti);
            Assert.Equal(3, core.TotSupportiNoColli);
            Assert.Equal(new[] { EN_SUP_TYPE.PEDANA, EN_SUP_TYPE.EURO, EN_SUP_TYPE.COLLO }, core.ValuesInt.Keys);

            // Cestoni 0.1 also rounds up to 1, which gives 7 and 4, while Roll 0 gets no key.
            var dalra = new DalraRel.QtaSupporti { Pedane = 1.2, Euro = 0.5, Colli = 3, Cestoni = 0.1, Roll = 0 };
            Assert.Equal(7, dalra.TotSupporti);
            Assert.Equal(4, dalra.TotSupportiNoColli);
            Assert.Equal(1, dalra.ValuesInt[DalraRel.EN_SUP_TYPE.CESTONE]);
            Assert.False(dalra.ValuesInt.ContainsKey(DalraRel.EN_SUP_TYPE.ROLL));
        }

        [Fact]
        public void StatesAndSidesParseByExactMemberName()
        {
            // Parsing is case-sensitive and rejects numeric text, falling back to the given
            // default in both cases.
            Assert.Equal(EN_TRAVEL_STATE.PRO, "PRO".ToEnum(EN_TRAVEL_STATE.NULL));
            Assert.Equal(EN_TRAVEL_STATE.NULL, "pro".ToEnum(EN_TRAVEL_STATE.NULL));
            Assert.Equal(EN_LABEL_STATE.NULL, "1".ToEnum(EN_LABEL_STATE.NULL));
            Assert.Equal("A", EN_ARRDEP.ARR.FlagTipoViaggo());
            Assert.Equal("P", EN_ARRDEP.DEP.FlagTipoViaggo());
            Assert.Null(EN_ARRDEP.NULL.FlagTipoViaggo());
        }
    }
}
