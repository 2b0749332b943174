namespace CadPlugin.Common;

using global::MyExceptions;

using global::MyLog;

using global::MyTypes;

using global::MyUtilities;

using global::MyUtilities.Geometry;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

using Entity = Autodesk.AutoCAD.DatabaseServices.Entity;
using MText = Autodesk.AutoCAD.DatabaseServices.MText;
using Point2d = Autodesk.AutoCAD.Geometry.Point2d;
using Point3d = Autodesk.AutoCAD.Geometry.Point3d;
using Vector2d = Autodesk.AutoCAD.Geometry.Vector2d;
using Vector3d = Autodesk.AutoCAD.Geometry.Vector3d;
using Matrix3d = Autodesk.AutoCAD.Geometry.Matrix3d;
using UtilPoint2d = global::MyUtilities.Geometry.Point2d;
using Autodesk.AutoCAD.ApplicationServices;

/// <summary> A cad block helper. </summary>
public static class CADBlockHelper
{

    /// <summary> Sets a position. </summary>
    /// <param name="br">      The br to act on. </param>
    /// <param name="newPosition"> The new position. </param>
    public static void SetPosition ( this BlockReference br, Point3d newPosition )
    {
        // Moves by the vector from the current to the new position, so rotation and scale are
        // kept. For example, moving from (10,5,0) to (12,8,0) displaces by (2,3,0).
        Vector3d currentPositionVector = br.Position.GetVectorTo ( newPosition );
        Matrix3d translation = Matrix3d.Displacement ( currentPositionVector );
        br.TransformBy ( translation );
    }

    /// <summary> Query if 'tw' does block name exist. </summary>
    /// <param name="tw">   The tw to act on. </param>
    /// <param name="name"> The name. </param>
    /// <returns> True if block name exist, false if not. </returns>
    public static bool DoesBlockNameExist ( this TransactionWrapper tw, string name )
    {
        return tw.BlockTable.Has ( name );
    }

    /// <summary> Gets the block names. </summary>
    /// <param name="tw"> The tw to act on. </param>
    /// <returns> An enumerator that allows foreach to be used to process the block names in this
    /// collection. </returns>
    public static IEnumerable<string> GetBlockNames ( TransactionWrapper tw )
    {
        // Enumeration is lazy, so the transaction must stay open until the caller has finished
        // iterating.
        foreach ( ObjectId id in tw.BlockTable )
        {
            var rec = tw.Tr.GetObject ( id, OpenMode.ForRead ) as BlockTableRecord;
            if ( rec == null ) continue;
            yield return rec.Name;
        }
    }

    /// <summary> Creates a new block with attributes. </summary>
    /// <param name="tw">          The tw to act on. </param>
    /// <param name="name">        The name. </param>
    /// <param name="entities">    The entities. </param>
    /// <param name="attributes">  The first argument. </param>
    /// <returns>
    /// <see cref="ObjectId" /> of new Block, if all operations succeeded
    /// </returns>
    public static ObjectId CreateNewBlockWithAttributes ( TransactionWrapper tw, string name, Entity[] entities, MText[] attributes )
    {
        // A duplicate name throws before anything is opened for write, so a failed call leaves the
        // table unchanged.
        if ( tw.BlockTable.Has ( name ) )
        {
            throw new DuplicateObjectException ( "Block with name " + name + " already exists!" );
        }

        if ( !tw.BlockTable.IsWriteEnabled )
            tw.BlockTable.UpgradeOpen ();

        if ( !tw.ModelSpace.IsWriteEnabled )
            tw.ModelSpace.UpgradeOpen ();

        // create new block
        var btr = new BlockTableRecord
            {
                Name = name
            };
        // The record is added to the table and registered with the transaction before any entity
        // is appended, so the appended entities get ids in this database.
        ObjectId btrId = tw.BlockTable.Add ( btr );
        tw.Tr.AddNewlyCreatedDBObject ( btr, true );

        // add entities
        foreach ( Entity entity in entities )
        {
            // Each entity becomes owned by the new block and must not already belong to a
            // database.
            btr.AppendEntity ( entity );
            tw.Tr.AddNewlyCreatedDBObject ( entity, true );
        }

        // Each MText becomes an attribute definition. Its Contents becomes the tag and its Text
        // the default value. A null array throws here after the block record has already been
        // added.
        foreach ( MText m in attributes )
        {
            // add attribute definition
            AttributeDefinition ad = new()
                {
                    Tag = m.Contents,
                    Position = m.Location,
                    TextString = m.Text,
                    Height = m.TextHeight,
                    Color = m.Color
                };
            // An empty layer name keeps the default layer of the new definition.
            if ( !string.IsNullOrEmpty(m.Layer ) ) ad.Layer = m.Layer;
            btr.AppendEntity ( ad );
            tw.Tr.AddNewlyCreatedDBObject ( ad, true );
        }

        // The id is only lasting if the caller commits the transaction.
        return btrId;
    }

    /// <summary> Creates a new block. </summary>
    /// <param name="tw">       The tw to act on. </param>
    /// <param name="name">     The name. </param>
    /// <param name="entities"> A variable-length parameters list containing entities. </param>
    /// <returns>
    /// <see cref="ObjectId" /> of new Block, if all operations succeeded
    /// </returns>
    public static ObjectId CreateNewBlock ( TransactionWrapper tw, string name, params Entity[] entities )
    {
        // A duplicate name throws before anything is opened for write.
        if ( tw.BlockTable.Has ( name ) )
        {
            throw new DuplicateObjectException ( "Block with name " + name + " already exists!" );
        }

        if ( !tw.BlockTable.IsWriteEnabled )
            tw.BlockTable.UpgradeOpen ();

        if ( !tw.ModelSpace.IsWriteEnabled )
            tw.ModelSpace.UpgradeOpen ();

        // create new block
        BlockTableRecord btr = new ()
                {
                    Name = name
                };
        // The record is added to the table and registered before entities are appended, so they
        // get ids in this database.
        ObjectId btrId = tw.BlockTable.Add ( btr );
        tw.Tr.AddNewlyCreatedDBObject ( btr, true );

        // add entities
        foreach ( Entity entity in entities )
        {
            // With no entities passed, this creates an empty definition.
            btr.AppendEntity ( entity );
            tw.Tr.AddNewlyCreatedDBObject ( entity, true );
        }

        return btrId;
    }

    /// <summary> Deletes the block described by doc. </summary>
    /// <exception cref="System.Collections.Generic.KeyNotFoundException">
    /// Unable to delete Block. Name (" + blockName + ") not found!"
    /// </exception>
    /// <param name="doc">       The doc. </param>
    /// <param name="blockName"> Name of the block. </param>
    public static void DeleteBlock ( Document doc, string blockName )
    {
        using TransactionWrapper tw = doc.StartTransaction ();
        // If the name is missing this throws, and disposing the wrapper without a commit discards
        // the transaction.
        DeleteBlock ( tw, blockName );
        tw.Commit ();
    }

    /// <summary> Deletes the block. </summary>
    /// <exception cref="System.Collections.Generic.KeyNotFoundException">
    /// Unable to delete Block. Name (" + blockName + ") not found!"
    /// </exception>
    /// <param name="tw">        The tw to act on. </param>
    /// <param name="blockName"> Name of the block. </param>
    public static void DeleteBlock ( TransactionWrapper tw, string blockName )
    {
        // A missing name throws instead of doing nothing silently.
        if ( !tw.BlockTable.Has ( blockName ) )
        {
            throw new KeyNotFoundException ( "Unable to delete Block. Name ("
                                                 + blockName + ") not found!" );
        }

        if ( !tw.BlockTable.IsWriteEnabled )
            tw.BlockTable.UpgradeOpen ();

        if ( !tw.ModelSpace.IsWriteEnabled )
            tw.ModelSpace.UpgradeOpen ();

        BlockTableRecord btr = tw.GetObjectWrite < BlockTableRecord > ( tw.BlockTable[ blockName ] );

        // References are erased before the definition, so none is left pointing at an erased
        // block.
        foreach ( ObjectId oid in btr.GetBlockReferenceIds ( true, true ) )
        {
            var obj = tw.GetObjectWrite < DBObject > ( oid, false );
            obj.Erase ();
        }

        // The entities inside the definition are erased before the record that owns them.
        foreach ( ObjectId oid in btr )
        {
            var obj = tw.GetObjectWrite < DBObject > ( oid, false );
            obj.Erase ();
        }

        //Remove the Block name
        try
        {
            tw.BlockTable.RemoveField ( blockName );
        }
        catch
        {
        }

        // The record itself is erased last, after its references and contents.
        btr.Erase ();
    }

    /// <summary> Load block attributes. </summary>
    /// <param name="blockTable">      The block table. </param>
    /// <param name="blockRecord">     The block record. </param>
    /// <param name="blockName">       Name of the block. </param>
    /// <param name="fullBlockPath">   Full pathname of the block. </param>
    /// <param name="db">              The database. </param>
    /// <param name="attributesId">    Identifier for the attributes. </param>
    /// <param name="tr">              The transaction to use. </param>
    public static void LoadBlockAttributes ( BlockTable blockTable, ref BlockTableRecord? blockRecord, string blockName, string fullBlockPath, Database db, List < ObjectId > attributesId, Transaction tr )
    {
        // The file is imported only when the name is missing. An existing definition with the same
        // name is kept, not replaced.
        if ( !blockTable.Has ( blockName ) )
        {
            using Database blockDb = new ( false, true );
            blockDb.ReadDwgFile ( fullBlockPath, FileOpenMode.OpenForReadAndAllShare, false, "" );
            // Insert copies the file's model space into this database as a block definition named
            // blockName.
            ObjectId blockId = db.Insert ( blockName, blockDb, false );
        }

        // The record is returned through the ref parameter. Attribute ids are appended to the
        // caller's list, which is not cleared first.
        blockRecord = tr.GetObject ( blockTable[ blockName ], OpenMode.ForWrite ) as BlockTableRecord;
        foreach ( ObjectId id in blockRecord )
        {
            DBObject obj = tr.GetObject ( id, OpenMode.ForRead );
            if ( obj as AttributeDefinition != null )
                attributesId.Add ( id );
        }
    }

    /// <summary> Creates a reference of the block at the point, on the group's layer, with the
    /// block's attributes filled from the group's settings and the table row (the ASCII import). </summary>
    public static BlockReference CreateBlockReferenceASCII(Point3d pt3, BlockTableRecord modelSpace, BlockTableRecord block, List<ObjectId> attributesId, global::_123ASCII.Group group, Transaction tr, List<string> row)
    {
        var blockRef = new BlockReference(pt3, block.Id);
        modelSpace.AppendEntityCurrentLayer(blockRef);
        blockRef.Layer = group.Layer;
        tr.AddNewlyCreatedDBObject(blockRef, true);

        foreach (ObjectId attID in attributesId)
        {
            AttributeDefinition att = tr.GetObject(attID, OpenMode.ForWrite) as AttributeDefinition;
            // Every tag in the block must have a matching attribute in the group; the result
            // is used without a null check.
            global::_123ASCII.MyAttribute ma = group.GetAttribute(att.Tag);
            // The value is prefix, then either the fixed value or the column from the row,
            // then suffix. A column past the end of the row, or none (-1: left unassigned in the
            // mask), gives an empty middle part, so no index error is raised.
            string value = ma.Prefix + ((ma.FixedValue) ? ma.Value : (ma.Column >= 0 && row.Count > ma.Column ? row[ma.Column] : "")) + ma.Sufix;

            AttributeReference ar = new AttributeReference();
            // The definition's own TextString is overwritten here, so the block definition
            // keeps the last value written.
            att.TextString = value;
            Matrix3d matrix = blockRef.BlockTransform;
            // The block transform moves the attribute from definition coordinates to where the
            // reference is placed.
            ar.SetAttributeFromBlock(att, matrix);
            blockRef.AttributeCollection.AppendAttribute(ar);
            tr.AddNewlyCreatedDBObject(ar, true);
        }
        return blockRef;
    }

    /// <summary> Load block from blocks folder. </summary>
    /// <param name="doc">       The doc. </param>
    /// <param name="blockName"> Name of the block. </param>
    public static void LoadBlockFromBlocksFolder ( this Document doc, string blockName )
    {
        // Get ExternalApplication blocks from the TALNORIO Blöcke folder in Common Files (C:\\Program Files\\Common Files)
        string ACADBlockFolderPath = Environment.GetFolderPath ( Environment.SpecialFolder.CommonProgramFiles ) + "\\TALNORIO Blöcke\\";
        LoadBlockFromOutside ( doc.Database, ACADBlockFolderPath, blockName );
    }

    /// <summary> Load block from outside. </summary>
    /// <param name="db">       The database. </param>
    /// <param name="dirPath">  Pathname of the dir. </param>
    /// <param name="blockName"> Name of the block. </param>
    public static void LoadBlockFromOutside ( Database db, string dirPath, string blockName )
    {
        using Transaction transaction = db.TransactionManager.StartTransaction ();

        // The table is opened for write because Insert may add a definition to it.
        var blockTable = (BlockTable) transaction.GetObject ( db.BlockTableId, OpenMode.ForWrite );

        if ( !blockTable.Has ( blockName ) )
        {
            using Database blockDB = new ( false, true );
            // dirPath must end with a separator. For example, "C:\\B\\" and "X" give
            // "C:\\B\\X.dwg".
            string fullPath = dirPath + blockName + ".dwg";
            if ( !File.Exists ( fullPath ) )
            {
                MyTraceSource.Error ( $"Block: {blockName} is not found on: <{dirPath}>" );
                // Throwing before Commit means the transaction is disposed without changes.
                throw new FileNotFoundException ( fullPath );
            }

            blockDB.ReadDwgFile ( fullPath, FileOpenMode.OpenForReadAndAllShare, false, "" );
            ObjectId blockId = db.Insert ( blockName, blockDB, false );
        }

        // The transaction is committed even when the block already existed. In that case nothing
        // has changed.
        transaction.Commit ();
    }

    /// <summary> <para> Creates a block reference to the specified block, at the specified location.
    /// When specified, AttributeValues (Key=TagName, Value=Text) will set the corresponding attribute
    /// text. When juse the Modelspace needs to be changed use Overload with tw. </para>
    /// </summary>
    /// <param name="tw">             The tw to act on. </param>
    /// <param name="blockName">      Name of the block. </param>
    /// <param name="insertionPoint"> The insertion point. </param>
    /// <param name="attNameValue">   Name of the attribute value. </param>
    /// <param name="attNameColor">   Colors by attribute tag. </param>
    /// <returns>
    /// <para> Result of operation as object of <see cref="BlockReference" /> type </para>
    /// </returns>
    public static BlockReference CreateBlockReference ( this TransactionWrapper tw, string blockName, Point2d insertionPoint, Dictionary < string, string > ? attNameValue = null, Dictionary < string, Color > ? attNameColor = null )
    {
        // The 2D point is lifted to Z = 0.
        return CreateBlockReference ( tw, tw.BlockTable, tw.ModelSpace, blockName, insertionPoint.GetAs3d (), attNameValue, attNameColor );
    }

    /// <summary> <para> Creates a block reference to the specified block, at the specified location.
    /// When specified, AttributeValues (Key=TagName, Value=Text) will set the corresponding attribute
    /// text. </para>
    /// </summary>
    /// <param name="tr">             The transaction to use. </param>
    /// <param name="bt">             Table of blocks. </param>
    /// <param name="modelSpace">     Space of the model. </param>
    /// <param name="blockName">      Name of the block. </param>
    /// <param name="insertionPoint"> The insertion point. </param>
    /// <param name="attNameValue">   Name of the attribute value. </param>
    /// <param name="attNameColor">   Colors by attribute tag. </param>
    /// <returns>
    /// <para> Result of operation as object of <see cref="BlockReference" /> type </para>
    /// </returns>
    public static BlockReference CreateBlockReference ( Transaction tr, BlockTable bt, BlockTableRecord modelSpace, string blockName, Point3d insertionPoint, Dictionary < string, string > ? attNameValue, Dictionary < string, Color > ? attNameColor = null )
    {
        // An unknown block name returns null rather than throwing, so callers must check the
        // result.
        if ( !bt.Has ( blockName ) )
        {
            return null;
        }

        BlockTableRecord bl = tr.GetObject ( bt[ blockName ], OpenMode.ForRead ) as BlockTableRecord;

        // create block reference
        BlockReference br = new ( insertionPoint, bl.Id );

        if ( !modelSpace.IsWriteEnabled )
            modelSpace.UpgradeOpen ();

        // The reference must be in the database and transaction before attribute references can be
        // appended to it.
        modelSpace.AppendEntity ( br );
        tr.AddNewlyCreatedDBObject ( br, true );

        // update attributes
        if ( bl.HasAttributeDefinitions )
        {
            foreach ( ObjectId id in bl )
            {
                DBObject obj = tr.GetObject(id, OpenMode.ForRead );
                if ( obj is AttributeDefinition ad )
                {
                    string tag = ad.Tag;
                    AttributeReference ar = new AttributeReference ();
                    br.AttributeCollection.AppendAttribute ( ar );
                    tr.AddNewlyCreatedDBObject ( ar, true );
                    // Copying from the definition comes first, so the colour, position and text
                    // set below override the copied values.
                    ar.SetAttributeFromBlock ( ad, br.BlockTransform );

                    if ( attNameColor?.ContainsKey ( tag ) ?? false )
                        ar.Color = attNameColor[ tag ];

                    // The position is set explicitly from the definition position mapped through
                    // the block transform.
                    ar.Position = ad.Position.TransformBy ( br.BlockTransform );

                    // Tags missing from attNameValue get empty text, not the definition's default
                    // value.
                    string attString = "";
                    if ( attNameValue?.ContainsKey ( tag ) ?? false )
                        attString = attNameValue[ tag ];

                    ar.TextString = attString;
                }
            }
        }

        return br;
    }

    /// <summary>
    /// Uniformly scales the reference block using given parameter. Asume to scale ACA block
    /// definition not the one-off attributes
    /// </summary>
    public static void ScaleBlockReferenceTo (this Transaction tr, BlockReference br, double scale, bool scaleAttributes = false ) 
    {
        // The target scale is made relative to the current X factor. For example, a current 2 and
        // a target 5 give scaleBy 2.5. A current X of 0 gives an infinite factor.
        double multiplyScale = br.ScaleFactors.X;
        double scaleBy = scale / multiplyScale;

        ScaleBlockReference ( tr, br, scaleBy, scaleAttributes );
    }

    /// <summary>
    /// uniformly scales the reference block using given parameter. Asume to scale ACA block definition not the one-off attributes
    /// </summary>
    public static void ScaleBlockReference ( Transaction tr, BlockReference br, double scaleBy, bool scaleAttributes = false )
    {
        if ( scaleAttributes )
        {
            // Scaling about the insertion point keeps that point fixed, and attributes scale with
            // the block.
            Matrix3d scaleMR = Matrix3d.Scaling ( scaleBy, br.Position );
            br.TransformBy ( scaleMR );
        }
        else
        {
            // Attribute layout is captured before scaling and restored after, so text height and
            // spacing do not follow the scale.
            double originalScale = br.ScaleFactors.X;

            var attValues = new List < Tuple < AttributeReference, double, Vector3d, string > > ();
            Vector2d insertPoint = new Vector2d(0.0d, 0.0d);
            Vector2d startPoint = new Vector2d(0.0d, 0.0d);
            bool first = true;
            foreach ( ObjectId id in br.AttributeCollection )
            {
                AttributeReference reference = tr.GetObject ( id, OpenMode.ForWrite ) as AttributeReference;
                Vector2d currentPoint = new Vector2d(0.0d, 0.0d);
                // The first attribute is stored as an offset from the insertion point. The others
                // are stored as offsets from the first. For example, insertion (0,0), first (2,1)
                // and second (2,-1) give insertPoint (2,1) and a second offset of (0,-2).
                if ( first )
                {
                    first = false;
                    startPoint = new Vector2d(reference.Position.X, reference.Position.Y);
                    insertPoint = startPoint.Subtract ( new Vector2d ( br.Position.X, br.Position.Y ) );
                    currentPoint = new Vector2d(0d, 0d);
                }
                else
                {
                    currentPoint = new Vector2d ( reference.Position.X, reference.Position.Y ).Subtract ( startPoint );
                }

                attValues.Add ( new Tuple<AttributeReference, double, Vector3d, string> ( reference, reference.Height, new Vector3d ( currentPoint.X, currentPoint.Y, reference.Position.Z ), reference.TextString ) );
                // Text is cleared during the transform and written back afterwards.
                reference.TextString = "";
            }

            // Scaling is about the insertion point, so br.Position does not change.
            Matrix3d scaleM = Matrix3d.Scaling ( scaleBy, br.Position );
            br.TransformBy ( scaleM );

            insertPoint = insertPoint.MultiplyBy ( 1d );
            // The first attribute is placed at the new insertion point plus its unscaled offset.
            // In the example above that is again (2,1), and the second is at (2,-1).
            startPoint = insertPoint.Add ( new Vector2d ( br.Position.X, br.Position.Y ) );

            // Update Attributes tab
            foreach ( Tuple < AttributeReference, double, Vector3d, string > attItem in attValues )
            {
                attItem.Item1.UpgradeOpen ();
                // The original height is restored, so attribute text keeps its size.
                attItem.Item1.Height = attItem.Item2;
                var translatedPoint = attItem.Item3;
                var t = startPoint.Add ( new Vector2d ( translatedPoint.X, translatedPoint.Y ) );
                attItem.Item1.Position = new CADPoint ( t.X, t.Y, translatedPoint.Z );
                // The saved text is written back last.
                attItem.Item1.TextString = attItem.Item4;
            }
        }
    }

    /// <summary>
    /// non-uniformly scales the reference block using given parameters. Asume to scale ACA block definition not the one-off attributes
    /// </summary>
    public static void ScaleBlockReference ( Transaction tr, BlockReference br, double scaleX, double scaleY, double scaleZ = 1.0d )
    {
        var attValues = new List<Tuple<AttributeReference, double, Vector3d, string>> ();
        Vector2d insertPoint = new Vector2d ( 0.0d, 0.0d );
        Vector2d startPoint = new Vector2d ( 0.0d, 0.0d );
        bool first = true;
        // Attribute positions and text are captured before the scale factors change, then restored
        // below.
        foreach ( ObjectId id in br.AttributeCollection )
        {
            AttributeReference reference = tr.GetObject ( id, OpenMode.ForWrite ) as AttributeReference;
            Vector2d currentPoint = new Vector2d ( 0.0d, 0.0d );
            if ( first )
            {
                first = false;
                startPoint = new Vector2d ( reference.Position.X, reference.Position.Y );
                insertPoint = startPoint.Subtract ( new Vector2d ( br.Position.X, br.Position.Y ) );
                currentPoint = new Vector2d ( 0d, 0d );
            }
            else
            {
                currentPoint = new Vector2d ( reference.Position.X, reference.Position.Y ).Subtract ( startPoint );
            }

            attValues.Add ( new Tuple<AttributeReference, double, Vector3d, string> ( reference, reference.Height, new Vector3d ( currentPoint.X, currentPoint.Y, reference.Position.Z ), reference.TextString ) );
            reference.TextString = "";
        }

        // Factors within tolerance of zero are replaced by 1. For example, (0, 2, 0) becomes (1,
        // 2, 1).
        if ( DoubleHelper.AreEqual ( scaleX, 0.0d, 1e-05 ) ) scaleX = 1.0d;
        if ( DoubleHelper.AreEqual ( scaleY, 0.0d, 1e-05 ) ) scaleY = 1.0d;
        if ( DoubleHelper.AreEqual ( scaleZ, 0.0d, 1e-06 ) ) scaleZ = 1.0d;

        // Factors are set absolutely, not multiplied onto the current scale.
        br.ScaleFactors = new Scale3d ( scaleX, scaleY, scaleZ );

        insertPoint = new Vector2d ( insertPoint.X * scaleX, insertPoint.Y * scaleY );
        startPoint = insertPoint.Add ( new Vector2d ( br.Position.X, br.Position.Y ) );

        // Update Attributes tab
        foreach ( Tuple<AttributeReference, double, Vector3d, string> attItem in attValues )
        {
            attItem.Item1.UpgradeOpen ();
            // The original height is restored, so text keeps its size after scaling.
            attItem.Item1.Height = attItem.Item2;
            var translatedPoint = attItem.Item3;
            var t = startPoint.Add ( new Vector2d ( translatedPoint.X, translatedPoint.Y ) );
            attItem.Item1.Position = new CADPoint ( t.X, t.Y, translatedPoint.Z );
            attItem.Item1.TextString = attItem.Item4;
        }
    }

    [Obsolete ( "Use new method for scaling (which scales block directly, not manually calculating vertices)" )]
    private static void ScaleBlockReferenceOLD ( Transaction tr, BlockReference br, double scaleX, double scaleY )
    {
        var attValues = new List<Tuple<AttributeReference, double, Vector3d, string>> ();
        Vector2d insertPoint = new Vector2d ( 0.0d, 0.0d );
        Vector2d startPoint = new Vector2d ( 0.0d, 0.0d );
        bool first = true;
        // The first attribute is stored relative to the insertion point, and the others relative
        // to the first.
        foreach ( ObjectId id in br.AttributeCollection )
        {
            AttributeReference reference = tr.GetObject ( id, OpenMode.ForWrite ) as AttributeReference;
            Vector2d currentPoint = new Vector2d ( 0.0d, 0.0d );
            if ( first )
            {
                first = false;
                startPoint = new Vector2d ( reference.Position.X, reference.Position.Y );
                insertPoint = startPoint.Subtract ( new Vector2d ( br.Position.X, br.Position.Y ) );
                currentPoint = new Vector2d ( 0d, 0d );
            }
            else
            {
                currentPoint = new Vector2d ( reference.Position.X, reference.Position.Y ).Subtract ( startPoint );
            }

            attValues.Add ( new Tuple<AttributeReference, double, Vector3d, string> ( reference, reference.Height, new Vector3d ( currentPoint.X, currentPoint.Y, reference.Position.Z ), reference.TextString ) );
            reference.TextString = "";
        }

        var blockDefinitions = GetBlockDefinitionEntities ( tr, br );
        foreach ( Entity entity in blockDefinitions )
        {
            Polyline line = entity as Polyline;
            // Only the first entity is reshaped, and it must be a Polyline. The loop breaks after
            // one pass.
            line.UpgradeOpen ();
            UtilPoint2d topLeft = new UtilPoint2d ( -0.5, 0.5 );
            UtilPoint2d topRight = new UtilPoint2d ( 0.5, 0.5 );
            UtilPoint2d bottomRight = new UtilPoint2d ( 0.5, -0.5 );
            UtilPoint2d bottomLeft = new UtilPoint2d ( -0.5, -0.5 );

            var width = topRight.X - topLeft.X;
            var height = topLeft.Y - bottomLeft.Y;

            // Reshapes a unit square centred on the origin. For example, scaleX 2 and scaleY 3
            // give corners at (±1, ±1.5).
            var newWidth = width * scaleX;
            var newHeight = height * scaleY;

            var newWidthHalf = newWidth / 2;
            var newHeightHalf = newHeight / 2;

            var centerX = 0.0d;
            var centerY = 0.0d;

            topLeft = new UtilPoint2d ( centerX - newWidthHalf, centerY + newHeightHalf );
            topRight = new UtilPoint2d ( centerX + newWidthHalf, centerY + newHeightHalf );
            bottomRight = new UtilPoint2d ( centerX + newWidthHalf, centerY - newHeightHalf );
            bottomLeft = new UtilPoint2d ( centerX - newWidthHalf, centerY - newHeightHalf );

            line.AddVertexAt ( 0, bottomLeft.ToCADPoint (), 0.0d, 0.0d, 0.0d );
            line.AddVertexAt ( 0, bottomRight.ToCADPoint (), 0.0d, 0.0d, 0.0d );
            line.AddVertexAt ( 0, topRight.ToCADPoint (), 0.0d, 0.0d, 0.0d );
            line.AddVertexAt ( 0, topLeft.ToCADPoint (), 0.0d, 0.0d, 0.0d );
            // Reset keeps only the first four vertices, which are the ones just inserted at index
            // 0.
            line.Reset ( true, 4 );
            line.Closed = true;

            break;
        }

        // The first attribute's offset is scaled per axis. For example, (2,1) with scales 2 and 3
        // becomes (4,3).
        insertPoint = new Vector2d ( insertPoint.X * scaleX, insertPoint.Y * scaleY );
        startPoint = insertPoint.Add ( new Vector2d ( br.Position.X, br.Position.Y ) );

        // Update Attributes tab
        first = true;
        foreach ( Tuple<AttributeReference, double, Vector3d, string> attItem in attValues )
        {
            attItem.Item1.UpgradeOpen ();
            attItem.Item1.Height = attItem.Item2;
            var translatedPoint = attItem.Item3;
            var t = startPoint.Add ( new Vector2d ( translatedPoint.X, translatedPoint.Y ) );
            attItem.Item1.Position = new CADPoint ( t.X, t.Y, translatedPoint.Z );
            attItem.Item1.TextString = attItem.Item4;
        }
    }

    /// <summary> Gets the block definition entities. </summary>
    /// <param name="tr">  The transaction to use. </param>
    /// <param name="br"> The BR to act on. </param>
    /// <returns> The block definition entities. </returns>
    public static List < Entity > GetBlockDefinitionEntities ( this Transaction tr, BlockReference br )
    {
        List < Entity > blockDefinitions = new ();

        // If the id does not resolve to a block record, an empty list is returned.
        if ( tr.GetObject ( br.BlockTableRecord, OpenMode.ForRead ) is BlockTableRecord btr )
        {
            foreach ( ObjectId id in btr )
            {
                // Objects that are not entities are added as null.
                Entity ent = tr.GetObject ( id, OpenMode.ForRead ) as Entity;
                blockDefinitions.Add ( ent );
            }
        }

        return blockDefinitions;
    }

    /// <summary>
    /// <para>
    /// Returns a collection of all non-dynamic block reference Ids for a given block.
    /// </para>
    /// </summary>
    /// <param name="data">      The data. </param>
    /// <param name="blockName"> Name of the block. </param>
    /// <returns>
    /// <para> Collection of all ObjectId (s) of type <see cref="BlockReference" /> </para>
    /// </returns>
    public static IEnumerable < ObjectId > GetAllBlocksForName (this TransactionWrapper data, string blockName )
    {
        // An unknown name yields nothing instead of throwing.
        if ( !data.Bt.Has ( blockName ) ) 
            yield break;

        BlockTableRecord btr = data.Tr.GetObject ( data.Bt[ blockName ], OpenMode.ForRead ) as BlockTableRecord;
        // Only direct references are returned, without forcing validity.
        ObjectIdCollection blocks = btr.GetBlockReferenceIds ( true, false );

        foreach ( var id in blocks ) yield return id; 
    }

    /// <summary> Makes attributes invisible. </summary>
    /// <param name="br"> The BR to act on. </param>
    /// <param name="tr"> The transaction to use. </param>
    public static void MakeAttributesInvisible ( this BlockReference br, Transaction tr, HashSet < string > ? invisibleAttributes = null )
    {
        var attributeCollection = br.AttributeCollection;
        foreach ( ObjectId att in attributeCollection )
        {
            AttributeReference attReference = tr.GetObject ( att, OpenMode.ForWrite ) as AttributeReference;
            // A null set hides every attribute. Otherwise only the listed tags are hidden, and all
            // others are made visible.
            attReference.Invisible = invisibleAttributes == null || invisibleAttributes.Contains( attReference.Tag );
            attReference.DowngradeOpen ();
        }
    }

    /// <summary> Sets an attributes text size. </summary>
    /// <param name="br">          The BR to act on. </param>
    /// <param name="tr">          The transaction to use. </param>
    /// <param name="defaultSize"> Size of the default. </param>
    /// <param name="attributes">  The first argument. </param>
    public static void SetAttributesTextSize ( this BlockReference br, Transaction tr, double defaultSize, Dictionary < string, double > ? attributes = null)
    {
        // Rotation is set to 0 while positions are computed, so Y offsets stack vertically. It is
        // restored at the end.
        double blockX = br.Rotation;
        br.Rotation = 0;
        var attributeCollection = br.AttributeCollection;
        var attReferences = new List < AttributeReference >();
        var attReferencesHeights = new List < double >();
        
        foreach ( ObjectId att in attributeCollection )
        {
            AttributeReference attReference = tr.GetObject ( att, OpenMode.ForWrite ) as AttributeReference;

            // The gap for each pair is the distance between consecutive positions minus the lower
            // attribute's height. For example, positions at y 10 and y 7 with height 1 give a gap
            // of 2.
            if ( attReferences.Count >= 1 )
            {
                var previous = attReferences.Last ();
                var previousHeight = previous.Position.GetVectorTo ( attReference.Position )
                   .Length;

                var heightOfCurrent = previousHeight - attReference.Height;
                attReferencesHeights.Add ( heightOfCurrent );
            }

            attReferences.Add ( attReference );
        }

        string value = string.Concat ( attReferences.Select ( x => string.Format ( "({0}) \\r\\n", x.Position.X ) )
                                                            .ToArray () );

        for ( int i = 0; i < attReferences.Count; i++ )
        {
            var att = attReferences[ i ];
            double textSize = defaultSize;
            if ( attributes != null && attributes.ContainsKey ( att.Tag ) )
                textSize = attributes[ att.Tag ];

            if ( i >= 1 )
            {
                // The previous attribute has already been moved in this loop, so the attributes
                // cascade downward.
                var previousY = attReferences[ i - 1 ].Position.Y;
                var heightOfCurrent = attReferencesHeights[ i - 1 ];
                var pos = att.Position;
                // For example, previous y 10, gap 2 and new size 1.5 give y 6.5. The X and Z
                // coordinates are kept.
                att.Position = new CADPoint ( pos.X, previousY - heightOfCurrent - textSize, pos.Z );
            }

            // Tags in attributes override defaultSize. All other attributes get defaultSize.
            att.Height = textSize;
            att.DowngradeOpen ();
        }

        br.Rotation = blockX;
    }

    /// <summary> Read attributes. </summary>
    /// <param name="br"> The BR to act on. </param>
    /// <param name="tr"> The transaction to use. </param>
    /// <returns>
    /// An enumerator that allows foreach to be used to process the attributes in this collection.
    /// </returns>
    public static IEnumerable < KeyValuePair < string, string > > ReadAllBlockAttributes (this BlockReference br, Transaction tr )
    {
        var values = new List < KeyValuePair < string, string > > ();
        var attributeCollection = br.AttributeCollection;
        foreach ( ObjectId att in attributeCollection )
        {
            // Objects that are not attribute references are skipped. Duplicate tags produce
            // duplicate pairs.
            if ( tr.GetObject ( att, OpenMode.ForRead ) is not AttributeReference attReference ) continue;

            values.Add ( new KeyValuePair < string, string > ( attReference.Tag, attReference.TextString ) );
        }
        return values;
    }

    /// <summary> Gets an attribute value. </summary>
    /// <param name="br"> The BR to act on. </param>
    /// <param name="tr"> The transaction to use. </param>
    /// <param name="key"> The key. </param>
    /// <returns> The attribute value. </returns>
    public static string GetAttributeValue (this BlockReference br, Transaction tr, string key )
    {
        var attributeCollection = br.AttributeCollection;
        foreach ( ObjectId att in attributeCollection )
        {
            if ( tr.GetObject ( att, OpenMode.ForRead ) is not AttributeReference attReference ) continue;

            // Empty text is treated as absent, so the search goes on to later attributes with the
            // same tag. With no non-empty match the result is null.
            if ( attReference.Tag == key && !string.IsNullOrEmpty ( attReference.TextString ) )
            {
                return attReference.TextString;
            }
        }

        return null;
    }

    /// <summary> Sets an attribute value. </summary>
    /// <param name="br">             The BR to act on. </param>
    /// <param name="tr">             The transaction to use. </param>
    /// <param name="attributeName">  Name of the attribute. </param>
    /// <param name="attributeValue"> The attribute value. </param>
    /// <returns> True if it succeeds, false if it fails. </returns>
    public static bool  SetAttributeValue ( this BlockReference br, Transaction tr, string attributeName, string attributeValue )
    {
        var attributeCollection = br.AttributeCollection;
        foreach ( ObjectId att in attributeCollection )
        {
            if ( tr.GetObject ( att, OpenMode.ForRead ) is not AttributeReference attReference ) continue;

            // The tag comparison is case-sensitive, and only the first matching attribute is
            // changed.
            if ( attReference.Tag == attributeName )
            {
                attReference.UpgradeOpen ();
                attReference.TextString = attributeValue;
                return true;
            }
        }

        return false;
    }

    /// <summary> Updates the block reference described by tw. </summary>
    /// <param name="tw">           The tw to act on. </param>
    /// <param name="br">           The BR to act on. </param>
    /// <param name="attNameValue"> Name of the attribute value. </param>
    /// <param name="attNameColor"> Colors by attribute tag. </param>
    public static void UpdateBlockReference ( this TransactionWrapper tw, BlockReference br,
                                             Dictionary < string, string > ? attNameValue = null,
                                             Dictionary < string, Color > ? attNameColor = null)
    {
        // Null dictionaries are treated as empty, so nothing is changed for them.
        attNameValue = attNameValue ?? new Dictionary < string, string > ();
        attNameColor = attNameColor ?? new Dictionary < string, Color > ();

        var attributeCollection = br.AttributeCollection;
        foreach ( ObjectId att in attributeCollection )
        {
            AttributeReference attReference = tw.GetObjectWrite < AttributeReference > ( att );
            // Lookup uses the dictionary's own comparer, which is case-sensitive unless the caller
            // supplied another.
            if ( attNameValue.ContainsKey ( attReference.Tag ) )
                attReference.TextString = attNameValue[ attReference.Tag ];
            if ( attNameColor.ContainsKey ( attReference.Tag ) )
                attReference.Color = attNameColor[ attReference.Tag ];

            attReference.DowngradeOpen ();
        }
    }

    /// <summary> Updates the block reference described by tr. </summary>
    /// <param name="br">         The BR to act on. </param>
    /// <param name="tr">         The transaction to use. </param>
    /// <param name="nameValues"> The name values. </param>
    public static void SetAttributesValues ( this BlockReference br, Transaction tr, Dictionary < string, string > nameValues )
    {
        foreach ( ObjectId att in br.AttributeCollection )
        {
            AttributeReference attReference = tr.GetObjectWrite < AttributeReference > ( att );
            // Tags not in nameValues keep their text.
            if ( nameValues.ContainsKey ( attReference.Tag ) )
            {
                attReference.TextString = nameValues[ attReference.Tag ];
            }

            attReference.DowngradeOpen ();
        }
    }

    /// <summary> Gets all block definitions. </summary>
    /// <param name="tr">  The transaction to use. </param>
    /// <param name="db"> The database. </param>
    /// <returns>
    /// An enumerator that allows foreach to be used to process all block definitions in this
    /// collection.
    /// </returns>
    public static IEnumerable < BlockTableRecord > GetAllBlockDefinitions (Transaction tr, Database db )
    {
        List < BlockTableRecord > definitions = new ();
        BlockTable bt = tr.GetObjectRead < BlockTable > ( db.BlockTableId );
        foreach ( ObjectId objID in bt )
        {
            BlockTableRecord btR = tr.GetObjectRead < BlockTableRecord > ( objID );
            // Layout records such as model and paper space are excluded.
            if ( btR.IsLayout )
            {
                continue;
            }

            definitions.Add ( btR );
        }
        return definitions;
    }

    /// <summary> Gets all block references. </summary>
    /// <param name="tr">  The transaction to use. </param>
    /// <param name="db"> The database. </param>
    /// <returns>
    /// An enumerator that allows foreach to be used to process all block references in this collection.
    /// </returns>
    public static IEnumerable < BlockReference > GetAllBlockReferences (Transaction tr, Database db )
    {
        List < BlockReference > references = new ();
        IEnumerable < BlockTableRecord > blTrs = GetAllBlockDefinitions ( tr, db );
        foreach ( BlockTableRecord bTr in blTrs )
        {
            // Only direct references of each definition are collected.
            var blockObjectIds = bTr.GetBlockReferenceIds ( true, false ).Cast < ObjectId > ();
            foreach ( ObjectId objID in blockObjectIds )
            {
                var br = tr.GetObjectRead<BlockReference >(objID );
                references.Add ( br );
            }
        }
        return references;
    }

    /// <summary> Query if 'tr' does attribute exist. </summary>
    /// <param name="tr">        The transaction to use. </param>
    /// <param name="btr">       The BTR. </param>
    /// <param name="attribute"> The attribute. </param>
    /// <returns> True if attribute exist, false if not. </returns>
    public static bool DoesAttributeExist ( Transaction tr, BlockTableRecord btr, string attribute )
    {
        foreach ( ObjectId id in btr )
        {
            var obj = tr.GetObjectRead < AttributeDefinition > ( id );
            if ( obj is not AttributeDefinition ad ) continue;

            // The tag comparison is case-sensitive.
            if ( ad.Tag == attribute )
                return true;
        }
        return false;
    }
}
