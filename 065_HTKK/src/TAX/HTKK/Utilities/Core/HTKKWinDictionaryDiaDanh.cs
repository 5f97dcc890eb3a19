/*
 * Lazily builds static lookup tables for the drop-down cells from three XML catalogues. Every
 * public member first calls its loader, which returns at once when its guard field is set;
 * otherwise it fills local dictionaries and assigns the fields only at the end, guard last, so
 * callers never see a half-built set. A name picked in one list becomes the key for the next
 * level: a department's code gives its offices, and a province code plus a district name give that
 * district's wards. The properties hand out the cached dictionaries themselves, so a caller that
 * edits one changes it for every later caller.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

namespace TAX.HTKK.Utilities.Core
{
    /// <summary>
    /// The catalogues behind the drop-down cells: tax offices (Catalogue_CoQuanThue.xml: CucThue
    /// departments holding their ChiCuc offices), places (Catalogue_DiaDanh.xml: Tinh, Huyen, Xa)
    /// and the short lists of Catalogue_DanhMuc.xml (DanhMuc elements of Key/Value items). Each
    /// is read once from InterfaceIni; a missing file leaves its lists empty.
    /// </summary>
    public static class HTKKWinDictionaryDiaDanh
    {
        /// <summary>
        /// Keys are the display text "code - name"; a null value also marks the tax office
        /// catalogue as not yet loaded.
        /// </summary>
        private static Dictionary<string, string> coQuanThueCapCuc;
        private static Dictionary<string, string> coQuanThueQuanLy;
        private static Dictionary<string, string> tenCucThue;
        /// <summary>
        /// Department code to that department's own offices (code → name).
        /// </summary>
        private static Dictionary<string, Dictionary<string, string>> chiCucByCucThue;
        private static Dictionary<string, string> tinhTP;
        /// <summary>
        /// Province code to its QuocGia attribute, "" when the Tinh element has none; getTinhTP
        /// filters on it.
        /// </summary>
        private static Dictionary<string, string> tinhTPQuocGia;
        private static Dictionary<string, string> quanHuyen;
        private static Dictionary<string, Dictionary<string, string>> quanHuyenByTinhTP;
        private static Dictionary<string, string> phuongXa;
        private static Dictionary<string, Dictionary<string, string>> phuongXaByQuanHuyen;
        /// <summary>
        /// Short lists by their DanhMuc Ten attribute, each Key → Value; null until GetDanhMuc
        /// first runs.
        /// </summary>
        private static Dictionary<string, Dictionary<string, string>> danhMuc;

        #region Tax offices

        /// <summary>Tax departments, "code - name" → code.</summary>
        public static Dictionary<string, string> CoQuanThueCapCuc
        {
            get { LoadCoQuanThue(); return coQuanThueCapCuc; }
        }

        /// <summary>Local tax offices of every department, code → name.</summary>
        public static Dictionary<string, string> CoQuanThueQuanLy
        {
            get { LoadCoQuanThue(); return coQuanThueQuanLy; }
        }

        /// <summary>
        /// The department's name, as "code - name" on the taxpayer header form and as the bare
        /// name elsewhere; "" for an unknown code.
        /// </summary>
        public static string GetTenCoQuanThueCapCuc(string maCQT, bool isHeader)
        {
            LoadCoQuanThue();
            string ten;
            // The lookup is by bare code: a department with Ma "A" and Ten "B" gives "A - B" for
            // the header and "B" otherwise. GetTTinChung splits the header text back on its first
            // " - " to recover the code.
            if (maCQT == null || !tenCucThue.TryGetValue(maCQT, out ten))
                return "";
            return isHeader ? maCQT + " - " + ten : ten;
        }

        public static string GetTenCoQuanThueQuanLy(string maCQT)
        {
            LoadCoQuanThue();
            string ten;
            return maCQT != null && coQuanThueQuanLy.TryGetValue(maCQT, out ten) ? ten : "";
        }

        /// <summary>The local offices of one department, code → name.</summary>
        public static Dictionary<string, string> getCoQuanThueQuanLybyMaCoQuanThueCapCuc(string maCQTCapCuc)
        {
            LoadCoQuanThue();
            Dictionary<string, string> dic;
            // An unknown or null department code gives a new empty dictionary rather than null, so
            // callers can bind or enumerate the result directly.
            return maCQTCapCuc != null && chiCucByCucThue.TryGetValue(maCQTCapCuc, out dic) ? dic : new Dictionary<string, string>();
        }

        /// <summary>The code of a local office picked by name under a department; "" if none.</summary>
        public static string getMaCoQuanThueQuanLy(string maCQTCapCuc, string tenCQTQuanLy)
        {
            // A missing name yields the default KeyValuePair, whose Key is null, hence the ?? "".
            // Names must match exactly, and if two offices share a name the first one enumerated
            // wins.
            return getCoQuanThueQuanLybyMaCoQuanThueCapCuc(maCQTCapCuc).FirstOrDefault(o => o.Value == tenCQTQuanLy).Key ?? "";
        }

        private static void LoadCoQuanThue()
        {
            // A load that throws part way, for example on a CucThue or ChiCuc without a Ma or Ten
            // attribute, leaves this field null, so the next access tries the whole load again.
            if (coQuanThueCapCuc != null) return;
            Dictionary<string, string> capCuc = new Dictionary<string, string>();
            Dictionary<string, string> quanLy = new Dictionary<string, string>();
            Dictionary<string, string> ten = new Dictionary<string, string>();
            Dictionary<string, Dictionary<string, string>> byCuc = new Dictionary<string, Dictionary<string, string>>();
            XmlDocument doc = LoadCatalogue("Catalogue_CoQuanThue.xml");
            if (doc != null)
            {
                // GetElementsByTagName finds CucThue elements at any depth, but SelectNodes below
                // takes only ChiCuc elements that are direct children.
                foreach (XmlNode cuc in doc.GetElementsByTagName("CucThue"))
                {
                    string ma = cuc.Attributes["Ma"].Value;
                    // Indexer assignment means a repeated key overwrites the earlier entry instead
                    // of throwing.
                    capCuc[ma + " - " + cuc.Attributes["Ten"].Value] = ma;
                    ten[ma] = cuc.Attributes["Ten"].Value;
                    Dictionary<string, string> chiCuc = new Dictionary<string, string>();
                    foreach (XmlNode cc in cuc.SelectNodes("ChiCuc"))
                    {
                        chiCuc[cc.Attributes["Ma"].Value] = cc.Attributes["Ten"].Value;
                        // This flat list spans all departments, so an office code that appears
                        // under two departments keeps the name from the last one read.
                        quanLy[cc.Attributes["Ma"].Value] = cc.Attributes["Ten"].Value;
                    }
                    byCuc[ma] = chiCuc;
                }
            }
            // The guard field is assigned last so that the other three fields are already set
            // whenever it is non-null.
            coQuanThueQuanLy = quanLy;
            tenCucThue = ten;
            chiCucByCucThue = byCuc;
            coQuanThueCapCuc = capCuc;
        }

        #endregion

        #region Places

        /// <summary>Provinces, name → code.</summary>
        public static Dictionary<string, string> dicTinhTP
        {
            get { LoadDiaDanh(); return tinhTP; }
        }

        /// <summary>Districts, code → name.</summary>
        public static Dictionary<string, string> dicQuanHuyen
        {
            get { LoadDiaDanh(); return quanHuyen; }
        }

        /// <summary>Districts by province code (code → name each); "ALL" holds every district.</summary>
        public static Dictionary<string, Dictionary<string, string>> dicQuanHuyenByTinhTP
        {
            get { LoadDiaDanh(); return quanHuyenByTinhTP; }
        }

        /// <summary>Wards, code → name.</summary>
        public static Dictionary<string, string> dicPhuongXa
        {
            get { LoadDiaDanh(); return phuongXa; }
        }

        /// <summary>The provinces of a country (code from QuocGia), name → code.</summary>
        public static Dictionary<string, string> getTinhTP(string maQuocGia)
        {
            LoadDiaDanh();
            Dictionary<string, string> dic = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> tinh in tinhTP)
            {
                // Every province code in tinhTP was added to tinhTPQuocGia in the same loop, so
                // this indexer finds it. A null maQuocGia matches nothing, while "" matches
                // provinces that have no QuocGia attribute.
                if (tinhTPQuocGia[tinh.Value] == maQuocGia)
                    dic.Add(tinh.Key, tinh.Value);
            }
            return dic;
        }

        /// <summary>The code of a district picked by name in a province; "" if none.</summary>
        public static string getMaQuanHuyen(string tenQuanHuyen, string maTinhTP)
        {
            LoadDiaDanh();
            Dictionary<string, string> dic;
            // Passing "ALL" as the province searches every district, because LoadDiaDanh always
            // adds that key.
            if (maTinhTP == null || !quanHuyenByTinhTP.TryGetValue(maTinhTP, out dic)) return "";
            return dic.FirstOrDefault(o => o.Value == tenQuanHuyen).Key ?? "";
        }

        /// <summary>The wards of the district of that name in the province, code → name.</summary>
        public static Dictionary<string, string> getPhuongXa(string maTinhTP, string tenQuanHuyen)
        {
            LoadDiaDanh();
            Dictionary<string, string> dic;
            // getMaQuanHuyen returns "" rather than null when the district is not found, so
            // TryGetValue is never handed a null key.
            string maQuanHuyen = getMaQuanHuyen(tenQuanHuyen, maTinhTP);
            return phuongXaByQuanHuyen.TryGetValue(maQuanHuyen, out dic) ? dic : new Dictionary<string, string>();
        }

        /// <summary>The code of a ward picked by name in a district; "" if none.</summary>
        public static string getMaPhuongXa(string tenPhuongXa, string maQuanHuyen)
        {
            LoadDiaDanh();
            Dictionary<string, string> dic;
            // Unlike getPhuongXa, this method takes the district code directly rather than a
            // district name.
            if (maQuanHuyen == null || !phuongXaByQuanHuyen.TryGetValue(maQuanHuyen, out dic)) return "";
            return dic.FirstOrDefault(o => o.Value == tenPhuongXa).Key ?? "";
        }

        private static void LoadDiaDanh()
        {
            // tinhTP is assigned last, at the end of the load, so a non-null value means every
            // place dictionary is ready; a failed load leaves it null and is retried on the next
            // access.
            if (tinhTP != null) return;
            Dictionary<string, string> tinh = new Dictionary<string, string>();
            Dictionary<string, string> tinhQG = new Dictionary<string, string>();
            Dictionary<string, string> huyen = new Dictionary<string, string>();
            Dictionary<string, Dictionary<string, string>> huyenByTinh = new Dictionary<string, Dictionary<string, string>>();
            Dictionary<string, string> xa = new Dictionary<string, string>();
            Dictionary<string, Dictionary<string, string>> xaByHuyen = new Dictionary<string, Dictionary<string, string>>();
            Dictionary<string, string> all = new Dictionary<string, string>();
            XmlDocument doc = LoadCatalogue("Catalogue_DiaDanh.xml");
            if (doc != null)
            {
                foreach (XmlNode t in doc.GetElementsByTagName("Tinh"))
                {
                    string maTinh = t.Attributes["Ma"].Value;
                    tinh[t.Attributes["Ten"].Value] = maTinh;
                    // A Tinh without a QuocGia attribute is recorded as "".
                    tinhQG[maTinh] = t.Attributes["QuocGia"] == null ? "" : t.Attributes["QuocGia"].Value;
                    Dictionary<string, string> huyenCuaTinh = new Dictionary<string, string>();
                    foreach (XmlNode h in t.SelectNodes("Huyen"))
                    {
                        string maHuyen = h.Attributes["Ma"].Value;
                        huyenCuaTinh[maHuyen] = h.Attributes["Ten"].Value;
                        huyen[maHuyen] = h.Attributes["Ten"].Value;
                        // This dictionary collects every district of every province and is stored
                        // under the "ALL" key after the loop.
                        all[maHuyen] = h.Attributes["Ten"].Value;
                        Dictionary<string, string> xaCuaHuyen = new Dictionary<string, string>();
                        foreach (XmlNode x in h.SelectNodes("Xa"))
                        {
                            xaCuaHuyen[x.Attributes["Ma"].Value] = x.Attributes["Ten"].Value;
                            xa[x.Attributes["Ma"].Value] = x.Attributes["Ten"].Value;
                        }
                        // Wards are keyed by district code alone, so two districts sharing a code
                        // in different provinces share one entry, and the last one read wins.
                        xaByHuyen[maHuyen] = xaCuaHuyen;
                    }
                    huyenByTinh[maTinh] = huyenCuaTinh;
                }
            }
            // This key is added even when the catalogue file is missing, so the
            // districts-by-province dictionary always holds at least "ALL".
            huyenByTinh["ALL"] = all;
            tinhTPQuocGia = tinhQG;
            quanHuyen = huyen;
            quanHuyenByTinhTP = huyenByTinh;
            phuongXa = xa;
            phuongXaByQuanHuyen = xaByHuyen;
            tinhTP = tinh;
        }

        #endregion

        #region Short lists

        /// <summary>
        /// Each property builds its list from one DanhMuc named exactly as the property; a name
        /// absent from the file gives a new empty dictionary each time.
        /// </summary>
        public static Dictionary<string, string> QuanHe { get { return GetDanhMuc("QuanHe"); } }
        public static Dictionary<string, string> QuocTich { get { return GetDanhMuc("QuocTich"); } }
        public static Dictionary<string, string> QuocGia { get { return GetDanhMuc("QuocGia"); } }
        public static Dictionary<string, string> GioiTinh { get { return GetDanhMuc("GioiTinh"); } }
        public static Dictionary<string, string> LoaiGiayToTuyThan { get { return GetDanhMuc("LoaiGiayToTuyThan"); } }
        public static Dictionary<string, string> LinhVucHD { get { return GetDanhMuc("LinhVucHD"); } }
        public static Dictionary<string, string> NoiCap { get { return GetDanhMuc("NoiCap"); } }
        public static Dictionary<string, string> LyDoGiaHan { get { return GetDanhMuc("LyDoGiaHan"); } }
        public static Dictionary<string, string> LyDoHoanThue { get { return GetDanhMuc("LyDoHoanThue"); } }
        public static Dictionary<string, string> LoaiHoanThue { get { return GetDanhMuc("LoaiHoanThue"); } }
        public static Dictionary<string, string> KhoanNopNSSHoanThue { get { return GetDanhMuc("KhoanNopNSSHoanThue"); } }
        public static Dictionary<string, string> KyPhatSinhHoanThue { get { return GetDanhMuc("KyPhatSinhHoanThue"); } }
        public static Dictionary<string, string> DMNganhNgheCoDoanhThuCaoNhat { get { return GetDanhMuc("DMNganhNgheCoDoanhThuCaoNhat"); } }

        private static Dictionary<string, string> GetDanhMuc(string name)
        {
            // All short lists are read together on the first request for any of them; after that,
            // a list name that was not found is not looked up in the file again.
            if (danhMuc == null)
            {
                Dictionary<string, Dictionary<string, string>> lists = new Dictionary<string, Dictionary<string, string>>();
                XmlDocument doc = LoadCatalogue("Catalogue_DanhMuc.xml");
                if (doc != null)
                {
                    foreach (XmlNode dm in doc.GetElementsByTagName("DanhMuc"))
                    {
                        Dictionary<string, string> dic = new Dictionary<string, string>();
                        foreach (XmlNode item in dm.SelectNodes("Item"))
                            dic[item.Attributes["Key"].Value] = item.Attributes["Value"].Value;
                        // A repeated Ten replaces the earlier list. An Item without a Key or Value
                        // attribute, or a DanhMuc without Ten, throws and leaves danhMuc null.
                        lists[dm.Attributes["Ten"].Value] = dic;
                    }
                }
                danhMuc = lists;
            }
            Dictionary<string, string> result;
            return danhMuc.TryGetValue(name, out result) ? result : new Dictionary<string, string>();
        }

        #endregion

        private static XmlDocument LoadCatalogue(string fileName)
        {
            // The path is built from HTKKConfig.INTERFACE_INI on every call. Only the file's
            // existence is checked: a malformed file makes Load throw XmlException to the first
            // caller.
            string path = Path.Combine(HTKKConfig.INTERFACE_INI, fileName);
            if (!File.Exists(path)) return null;
            XmlDocument doc = new XmlDocument();
            doc.Load(path);
            return doc;
        }
    }
}
