using _draviTix.Models.DrawingData;
using _draviTix.Models.NAS.Models.Core;
using Autodesk.AutoCAD.DatabaseServices;
using CadPlugin.Common;

namespace _draviTix.CADHelpers
{
    /// <summary> Ids written into an entity's XData, one registered application name per kind of id. </summary>
    public static class NASXData
    {
        /// <summary> The NAS object's id under DrawService.XDataNASItemId. </summary>
        public static void SaveNASId(this Entity entity, TransactionWrapper tw, NASItem item)
            => entity.SaveXData(tw, DrawService.XDataNASItemId, item.Id);

        /// <summary> The value under the application name (registered when missing); other names' data stay. </summary>
        public static void SaveXData(this Entity entity, TransactionWrapper tw, string application, string value)
        {
            var table = tw.GetObjectRead<RegAppTable>(tw.Db.RegAppTableId);
            if (!table.Has(application))
            {
                table.UpgradeOpen();
                var record = new RegAppTableRecord { Name = application };
                table.Add(record);
                tw.Tr.AddNewlyCreatedDBObject(record, true);
            }
            entity.XData = new ResultBuffer(
                new TypedValue((int)DxfCode.ExtendedDataRegAppName, application),
                new TypedValue((int)DxfCode.ExtendedDataAsciiString, value ?? ""));
        }

        /// <summary> The value saved under the application name, or null. </summary>
        public static string GetXData(this Entity entity, string application)
        {
            var values = entity.XData?.AsArray() ?? new TypedValue[0];
            for (int i = 0; i + 1 < values.Length; i++)
                if (values[i].TypeCode == (short)DxfCode.ExtendedDataRegAppName && (string)values[i].Value == application)
                    return values[i + 1].Value as string;
            return null;
        }
    }
}
