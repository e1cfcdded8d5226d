/*
 * Holds one map layer: a list of shapes of a single shape type, an attribute DataTable and a name.
 * A layer can be built whole through the constructor or one step at a time. AddShape makes a shape
 * current and AddPoint feeds that shape, so AddShape must come first. AddAttributeColumn defines
 * columns and AddAttributeRow appends a row that the SetAttribute methods then fill, so a row must
 * exist before any value is set. Save serializes the same shapes, type, table and name into the
 * geometry, index and attribute BinaryFile objects, and can write each one to a directory.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.InteropServices;

namespace Zennotia.CalApp.Common.Shapefile
{
    /// <summary>
    /// 这个类封装了shapefile在C#中的表示，这个类的数据应该是可以被序列化的，可以用于
    /// WebService产生的计算结果的中间数据的交换。
    /// 这个文件是shapefile的一个包装类，用于向外部应用程序提供只由空间的计算流程的能
    /// 力。
    /// </summary>
    [ComVisible(true)]
    [Guid("87C0D84F-C46D-4dae-9F26-A42E1E0F0259")]
    [ProgId("Zennotia.Shapefile.Layer")]
    public class Layer : ILayer
    {
        #region 私有成员变量
        /// <summary>
        /// 用于在添加图层时记录当前的空间信息结构
        /// </summary>
        private Shape currentShape;
        private List<Shape> shapes;
        private DataTable attributeTable;
        /// <summary>
        /// AddShape compares every shape against this type, so set it before adding shapes.
        /// </summary>
        private ShapeType type;
        private string name;
        /// <summary>
        /// 用于记录当前编辑的属性表行信息
        /// </summary>
        private DataRow currentRow;
        #endregion

        #region 公开属性
        /// <summary>
        /// The getter creates an empty list on first use, so callers never get null, even after
        /// null is assigned.
        /// </summary>
        public List<Shape> Shapes
        {
            get
            {
                if (shapes == null)
                {
                    shapes = new List<Shape>();
                }
                return shapes;
            }

            set
            {
                shapes = value;
            }
        }

        /// <summary>
        /// Write-only. It casts to the concrete Attributes class, so any other IAttributes
        /// implementation throws InvalidCastException.
        /// </summary>
        public IAttributes Attributes
        {
            set
            {
                AttributeTable = ((Attributes)value).Data;
            }
        }

        /// <summary>
        /// Like Shapes, it is created empty on first read.
        /// </summary>
        public DataTable AttributeTable
        {
            get
            {
                if (attributeTable == null)
                {
                    attributeTable = new DataTable();
                }
                return attributeTable;
            }

            set
            {
                attributeTable = value;
            }
        }

        public ShapeType Type
        {
            get
            {
                return type;
            }

            set
            {
                type = value;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                name = value;
            }
        }


        #endregion
        
        #region 构造函数
        public Layer()
        {

        }

        /// <summary>
        /// The list and table are stored by reference, so later AddShape and AddAttributeRow calls
        /// change the caller's objects as well.
        /// </summary>
        public Layer(List<Shape> shapes, DataTable attributes, ShapeType type)
        {
            Shapes = shapes;
            AttributeTable = attributes;
            Type = type;
        }
        #endregion

        #region 公开方法

        /// <summary>
        /// A shape whose GetShapeType differs from Type is refused with false and is neither added
        /// nor made current. On success it becomes the target of AddPoint.
        /// </summary>
        public bool AddShape(Shape shape)
        {
            if (shape.GetShapeType() != this.Type)
            {
                return false;
            }
            currentShape = shape;
            Shapes.Add(shape);
            return true;
        }

        /// <summary>
        /// Writes the files in the order shp, shx, dbf and returns true whenever WriteFile does not
        /// throw.
        /// </summary>
        public bool Save(string directory)
        {
            List<BinaryFile> fileCollection=Save();
            foreach (BinaryFile file in fileCollection)
            {
                file.WriteFile(directory);
            }
            return true;
        }

        /// <summary>
        /// The geometry and index formats get the same list and type, so the index entries describe
        /// the same records in the same order. All three files are named from the layer name.
        /// </summary>
        public List<BinaryFile> Save()
        {
            BinaryFile shpBinary, shxBinary, dbfBinary;
            FileFormatDBF dbfFormat = new FileFormatDBF();
            FileFormatSHP shpFormat = new FileFormatSHP();
            FileFormatSHX shxFormat = new FileFormatSHX();
            dbfFormat.Data = this.AttributeTable;
            shpFormat.Shapes = this.Shapes;
            shpFormat.Type = this.Type;
            shxFormat.Shapes = this.Shapes;
            shxFormat.Type = this.Type;
            dbfFormat.BinarySerialize(this.name, out dbfBinary);
            shpFormat.BinarySerialize(this.name, out shpBinary);
            shxFormat.BinarySerialize(this.name, out shxBinary);
            List<BinaryFile> result = new List<BinaryFile>() { shpBinary, shxBinary, dbfBinary };
            return result;
        }

        /// <summary>
        /// Creates an empty shape from the layer's own type, then goes through the same check and
        /// current-shape handling as AddShape(Shape).
        /// </summary>
        public bool AddShape()
        {
            Shape shape = Shape.CreatShape(this.type);
            return AddShape(shape);
        }

        /// <summary>
        /// Forwards to the current shape and returns its result. It throws if AddShape has not
        /// succeeded yet.
        /// </summary>
        public bool AddPoint(double x, double y)
        {
            return currentShape.AddPoint(x, y);
        }

        /// <summary>
        /// Number maps to int, so values in a Number column are whole numbers and SetAttributeInt
        /// is the matching setter. Any other DBFDataType throws ArgumentException, and a repeated
        /// column name is rejected by DataTable.
        /// </summary>
        public bool AddAttributeColumn(string columnName, DBFDataType type)
        {
            System.Type dataType = null;
            if (type == DBFDataType.Boolean)
            {
                dataType = typeof(bool);
            }
            else if (type == DBFDataType.Date)
            {
                dataType = typeof(System.DateTime);
            }
            else if (type == DBFDataType.Number)
            {
                dataType = typeof(int);
            }
            else if (type == DBFDataType.String)
            {
                dataType = typeof(string);
            }
            else
            {
                throw new ArgumentException("DBF data type: " + type.ToString() + " is not supported.");
            }
            AttributeTable.Columns.Add(columnName, dataType);
            return true;
        }

        /// <summary>
        /// The row is added to the table at once, so its fields stay DBNull until a setter fills
        /// them.
        /// </summary>
        public bool AddAttributeRow()
        {
            currentRow = AttributeTable.NewRow();
            AttributeTable.Rows.Add(currentRow);
            return true;
        }

        /// <summary>
        /// The column must already exist. The DataTable converts the value to the column's type and
        /// throws if it cannot.
        /// </summary>
        public bool SetAttributeString(string columnName, string value)
        {
            currentRow[columnName] = value;
            return true;
        }

        public bool SetAttributeBool(string columnName, bool value)
        {
            currentRow[columnName] = value;
            return true;
        }

        public bool SetAttributeDate(string columnName, DateTime value)
        {
            currentRow[columnName] = value;
            return true;
        }

        public bool SetAttributeInt(string columnName, int value)
        {
            currentRow[columnName] = value;
            return true;
        }
        #endregion
    }
}
