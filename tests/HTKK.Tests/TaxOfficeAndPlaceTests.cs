/*
 * Looks up the codes behind the names the drop-down cells offer: tax departments and their
 * offices, and provinces, districts and wards, each found only under its parent's code.
 */
using TAX.HTKK.Utilities.Core;
using Xunit;

namespace HTKK.Tests
{
    /// <summary>
    /// The codes the drop-down cells of a declaration write beside the names picked.
    /// </summary>
    [Collection("HTKK")]
    public class TaxOfficeAndPlaceTests
    {
        [Fact]
        public void PickingATaxDepartmentAndItsOfficeGivesTheirCodes()
        {
            // Department keys are the full "code - name" label; GetTenCoQuanThueCapCuc gives that
            // label back with true and the name alone with false.
            string maCuc = HTKKWinDictionaryDiaDanh.CoQuanThueCapCuc["10100 - Cục Thuế Thành phố Hà Nội"];
            Assert.Equal("10100", maCuc);
            Assert.Equal(new[] { "10101", "10103", "10105" }, new System.Collections.Generic.List<string>(HTKKWinDictionaryDiaDanh.getCoQuanThueQuanLybyMaCoQuanThueCapCuc(maCuc).Keys).ToArray());
            Assert.Equal("10103", HTKKWinDictionaryDiaDanh.getMaCoQuanThueQuanLy(maCuc, "Chi cục Thuế Quận Hoàn Kiếm"));
            // The same office name under department 70100 gives an empty string, not an error.
            Assert.Equal("", HTKKWinDictionaryDiaDanh.getMaCoQuanThueQuanLy("70100", "Chi cục Thuế Quận Hoàn Kiếm"));
            Assert.Equal("10100 - Cục Thuế Thành phố Hà Nội", HTKKWinDictionaryDiaDanh.GetTenCoQuanThueCapCuc("10100", true));
            Assert.Equal("Cục Thuế Thành phố Hà Nội", HTKKWinDictionaryDiaDanh.GetTenCoQuanThueCapCuc("10100", false));
        }

        [Fact]
        public void PickingAProvinceDistrictAndWardGivesTheirCodes()
        {
            string maTinh = HTKKWinDictionaryDiaDanh.dicTinhTP["Thành phố Hà Nội"];
            string maHuyen = HTKKWinDictionaryDiaDanh.getMaQuanHuyen("Quận Ba Đình", maTinh);
            Assert.Equal("10101", maHuyen);
            // getPhuongXa takes the province code and the district's name, not its code.
            Assert.Equal(2, HTKKWinDictionaryDiaDanh.getPhuongXa(maTinh, "Quận Ba Đình").Count);
            // The ward code 1010103 begins with its district's code 10101.
            Assert.Equal("1010103", HTKKWinDictionaryDiaDanh.getMaPhuongXa("Phường Trúc Bạch", maHuyen));
            // A district of another province is not found under this one.
            Assert.Equal("", HTKKWinDictionaryDiaDanh.getMaQuanHuyen("Quận 1", maTinh));
        }
    }
}
