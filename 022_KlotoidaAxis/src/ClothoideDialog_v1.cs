/*
 * Calculation object and dialog that preview a clothoid leading from a line into a circle, letting
 * the user change the circle's radius or centre. ClothoideDialogCalculation keeps the line, the
 * circle and the latest ClothoideEntity, and tracks by handle value the two objects it draws: the
 * clothoid polyline (arcId) and the circle (circId). Each change erases both drawn objects,
 * updates and redraws the circle, recomputes the clothoid through ClothoideOperations and rebuilds
 * the polyline. The rebuild takes two transactions: one creates the polyline with its start
 * vertex, the next appends the sampled points. ClothoideDialog calls these methods from its
 * buttons, shows A and L from the result, and erases the polyline when it closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using AxisCad;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Klotoida.Axis
{
    public class ClothoideDialogCalculation
    {
        public LineEntity line;
        public CircleEntity circle;
        public ClothoideEntity _cloth;

        /// <summary>
        /// Handle values of the drawn polyline and circle, 0 until something is drawn. Only arcId
        /// is erased when the dialog closes, so the circle stays in the drawing.
        /// </summary>
        public long arcId = 0L;
        public long circId = 0L;

        /// <summary>
        /// circId starts from the handle the circle entity carries on entry, so the first radius or
        /// centre change erases that object.
        /// </summary>
        public ClothoideDialogCalculation(LineEntity l, CircleEntity c)
        {
            line = l;
            circle = c;
            circId = circle.arcId;
        }

        /// <summary>
        /// Moves the circle centre to the picked point. The old polyline and circle are erased
        /// first, so each change leaves one circle and one polyline in the drawing.
        /// </summary>
        public void CalcAndDrawArc(Point2d point)
        {
            Helper.EraseObject(arcId);
            Helper.EraseObject(circId);


            circle.circle.CenterPoint2D = point;
            DrawCircle(circle.circle.CenterPoint, circle.circle.Radius);
            CalcAndDrawArc();
        }

        /// <summary>
        /// Same sequence as the point overload, but changes the radius and keeps the centre.
        /// </summary>
        public void CalcAndDrawArc(double radius)
        {
            Helper.EraseObject(arcId);
            Helper.EraseObject(circId);

            circle.circle.Radius = radius;
            DrawCircle(circle.circle.CenterPoint, circle.circle.Radius);
            CalcAndDrawArc();
        }

        /// <summary>
        /// Does not erase the previous polyline. The two overloads erase it before calling here,
        /// and the dialog constructors call it once, before this object has drawn anything.
        /// </summary>
        public void CalcAndDrawArc()
        {
            ClothoideEntity clotToDraw = ClothoideOperations.CalculateClothoide(line, circle);
            _cloth = clotToDraw;
            DrawPolyline(clotToDraw.clothoide.startPoint);
            AddPolylinePoints(clotToDraw.GetClothoideDrawingPoints());
        }

        /// <summary>
        /// Creates the polyline in model space and records its handle value in arcId; the append
        /// methods find it only through that value.
        /// </summary>
        private void DrawPolyline(Point2d point)
        {
            Database db = Helper.database;


            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                BlockTable blockTable = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord blockTableRecord = trans.GetObject(blockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;



                Polyline polyline = new Polyline();

                // Preview colour set directly by RGB.
                polyline.Color = Autodesk.AutoCAD.Colors.Color.FromRgb(230, 184, 92);
                polyline.AddVertexAt(0, point, 0, 0, 0);

                blockTableRecord.AppendEntity(polyline);

                trans.AddNewlyCreatedDBObject(polyline, true);

                ObjectId id = polyline.ObjectId;
                // The handle value stays usable after the transaction ends, unlike the opened
                // Polyline object, so later transactions reopen the entity through it.
                arcId = id.Handle.Value;
                trans.Commit();
            }
        }

        /// <summary>
        /// Reopens the polyline by handle for writing and appends each point at the end in list
        /// order. An empty list leaves it with its single start vertex.
        /// </summary>
        private void AddPolylinePoints(List<Point2d> pointList)
        {
            Database db = Helper.database;
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                // false asks for the existing ObjectId without creating one for an unknown handle.
                ObjectId obj_ID = Helper.database.GetObjectId(false, new Handle(arcId), 0);
                Polyline polyline = trans.GetObject(obj_ID, OpenMode.ForWrite) as Polyline;
                foreach (var point in pointList)
                {
                    polyline.AddVertexAt(polyline.NumberOfVertices, point, 0, 0, 0);
                }
                trans.Commit();
            }
        }

        /// <summary>
        /// Appends a vertex, then sets the bulge at that new last index, so the bulge shapes the
        /// segment from this vertex to whichever vertex is appended next.
        /// </summary>
        private void AddPolylinePointWithBulge(Point2d point2D, double bulge)
        {
            Database db = Helper.database;

            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                ObjectId obj_ID = Helper.database.GetObjectId(false, new Handle(arcId), 0);
                Polyline polyline = trans.GetObject(obj_ID, OpenMode.ForWrite) as Polyline;
                polyline.AddVertexAt(polyline.NumberOfVertices, point2D, 0, 0, 0);
                polyline.SetBulgeAt(polyline.NumberOfVertices - 1, bulge);
                trans.Commit();

            }
        }

        private void AddPolylinePoint(Point2d point2D)
        {
            Database db = Helper.database;

            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                ObjectId obj_ID = Helper.database.GetObjectId(false, new Handle(arcId), 0);
                Polyline polyline = trans.GetObject(obj_ID, OpenMode.ForWrite) as Polyline;
                polyline.AddVertexAt(polyline.NumberOfVertices, point2D, 0, 0, 0);
                trans.Commit();
            }
        }

        /// <summary>
        /// Draws a black circle in model space and stores its handle both here and on the circle
        /// entity, so both name the same drawn circle for the next erase.
        /// </summary>
        public void DrawCircle(Point3d centerPoint, double radius)
        {
            Database db = Helper.database;

            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                BlockTable blockTable = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord blockTableRecord = trans.GetObject(blockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;


                Circle circle = new Circle();
                circle.Center = centerPoint;

                circle.Radius = radius;

                circle.Color = Autodesk.AutoCAD.Colors.Color.FromRgb(0, 0, 0);

                blockTableRecord.AppendEntity(circle);

                trans.AddNewlyCreatedDBObject(circle, true);

                circId = circle.ObjectId.Handle.Value;
                this.circle.arcId = circId;
                trans.Commit();
            }
        }



    }


    /// <summary>
    /// Radius variant of the dialog: the text box holds the circle radius, Point moves the centre,
    /// and the labels show A and L of the latest clothoid.
    /// </summary>
    public class ClothoideDialog : Form
    {
        public ClothoideDialogCalculation _clothoideCalculation;
        Button changeBtn;
        Button pointBtn;
        PictureBox pictureBox5;
        Button cancelBtn;
        Button okBtn;
        TextBox rTB;
        Label label3;

        public int SelectedOption = 0;
        Label aParLB;
        Label lParLB;
        private IContainer components = null;

        public ClothoideDialog(LineEntity line, CircleEntity circle)
        {
            InitializeComponent();

            _clothoideCalculation = new ClothoideDialogCalculation(line, circle);
            // Shows the starting radius; Change reads it back through the parser below.
            rTB.Text = circle.circle.Radius.ToString();
            _clothoideCalculation.CalcAndDrawArc();

            aParLB.Text = "A= " + _clothoideCalculation._cloth.clothoide.A.ToString("0.00000");
            lParLB.Text = "L= " + _clothoideCalculation._cloth.clothoide.L.ToString("0.00000");
        }

        private void changeBtn_Click(object sender, EventArgs e)
        {
            if (rTB.Text == "")
            {
                MessageBox.Show("Bitte die Textfelder ausfüllen!");
                return;
            }

            double radius;
            // Commas become dots before an invariant-culture parse, so "12,5" gives 12.5. Zero,
            // negative and unparsable text all get the same message and leave the drawing
            // unchanged.
            if (!double.TryParse(rTB.Text.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out radius) || radius <= 0)
            {
                MessageBox.Show("Bitte eine “Zahl” eingeben!");
                return;
            }

            _clothoideCalculation.CalcAndDrawArc(radius);
            aParLB.Text = "A= " + _clothoideCalculation._cloth.clothoide.A.ToString("0.00000");
            lParLB.Text = "L= " + _clothoideCalculation._cloth.clothoide.L.ToString("0.00000");


        }

        private void pointBtn_Click(object sender, EventArgs e)
        {

            Point2d centerPoint = ObjectSelector.SelectPoint();

            _clothoideCalculation.CalcAndDrawArc(centerPoint);

            aParLB.Text = "A= " + _clothoideCalculation._cloth.clothoide.A.ToString("0.00000");
            lParLB.Text = "L= " + _clothoideCalculation._cloth.clothoide.L.ToString("0.00000");

        }

        /// <summary>
        /// Close raises FormClosing, which erases the preview polyline, before SelectedOption
        /// becomes 1. The redrawn circle is not erased and stays in the drawing.
        /// </summary>
        private void okBtn_Click(object sender, EventArgs e)
        {
            this.Close();
            SelectedOption = 1;
        }

        private void cancelBtn_Click(object sender, EventArgs e)
        {
            this.Close();
            SelectedOption = 0;
        }


        /// <summary>
        /// Runs for every way of closing, including the window's close box, where SelectedOption
        /// stays 0.
        /// </summary>
        private void ClothoideDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            Helper.EraseObject(_clothoideCalculation.arcId);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ClothoideDialog));
            this.changeBtn = new System.Windows.Forms.Button();
            this.pointBtn = new System.Windows.Forms.Button();
            this.cancelBtn = new System.Windows.Forms.Button();
            this.okBtn = new System.Windows.Forms.Button();
            this.rTB = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.pictureBox5 = new System.Windows.Forms.PictureBox();
            this.aParLB = new System.Windows.Forms.Label();
            this.lParLB = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).BeginInit();
            this.SuspendLayout();
            // 
            // changeBtn
            // 
            this.changeBtn.Location = new System.Drawing.Point(145, 22);
            this.changeBtn.Name = "changeBtn";
            this.changeBtn.Size = new System.Drawing.Size(52, 22);
            this.changeBtn.TabIndex = 42;
            this.changeBtn.Text = "Change";
            this.changeBtn.UseVisualStyleBackColor = true;
            this.changeBtn.Click += new System.EventHandler(this.changeBtn_Click);
            // 
            // pointBtn
            // 
            this.pointBtn.Location = new System.Drawing.Point(22, 54);
            this.pointBtn.Name = "pointBtn";
            this.pointBtn.Size = new System.Drawing.Size(49, 22);
            this.pointBtn.TabIndex = 41;
            this.pointBtn.Text = "Point";
            this.pointBtn.UseVisualStyleBackColor = true;
            this.pointBtn.Click += new System.EventHandler(this.pointBtn_Click);
            // 
            // cancelBtn
            // 
            this.cancelBtn.Location = new System.Drawing.Point(148, 305);
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.Size = new System.Drawing.Size(75, 23);
            this.cancelBtn.TabIndex = 39;
            this.cancelBtn.Text = "Cancel";
            this.cancelBtn.UseVisualStyleBackColor = true;
            this.cancelBtn.Click += new System.EventHandler(this.cancelBtn_Click);
            // 
            // okBtn
            // 
            this.okBtn.Location = new System.Drawing.Point(49, 305);
            this.okBtn.Name = "okBtn";
            this.okBtn.Size = new System.Drawing.Size(75, 23);
            this.okBtn.TabIndex = 38;
            this.okBtn.Text = "OK";
            this.okBtn.UseVisualStyleBackColor = true;
            this.okBtn.Click += new System.EventHandler(this.okBtn_Click);
            // 
            // rTB
            // 
            this.rTB.Location = new System.Drawing.Point(45, 24);
            this.rTB.Name = "rTB";
            this.rTB.Size = new System.Drawing.Size(85, 20);
            this.rTB.TabIndex = 37;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(19, 27);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(24, 13);
            this.label3.TabIndex = 36;
            this.label3.Text = "R =";
            // 
            // pictureBox5
            // 
            this.pictureBox5.BackColor = System.Drawing.SystemColors.Control;
            this.pictureBox5.BackgroundImage = global::Klotoida.Properties.Resources.d_cloth;
            this.pictureBox5.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pictureBox5.Location = new System.Drawing.Point(22, 161);
            this.pictureBox5.Name = "pictureBox5";
            this.pictureBox5.Size = new System.Drawing.Size(175, 109);
            this.pictureBox5.TabIndex = 40;
            this.pictureBox5.TabStop = false;
            // 
            // aParLB
            // 
            this.aParLB.AutoSize = true;
            this.aParLB.Location = new System.Drawing.Point(34, 95);
            this.aParLB.Name = "aParLB";
            this.aParLB.Size = new System.Drawing.Size(35, 13);
            this.aParLB.TabIndex = 43;
            this.aParLB.Text = "label1";
            // 
            // lParLB
            // 
            this.lParLB.AutoSize = true;
            this.lParLB.Location = new System.Drawing.Point(34, 125);
            this.lParLB.Name = "lParLB";
            this.lParLB.Size = new System.Drawing.Size(35, 13);
            this.lParLB.TabIndex = 44;
            this.lParLB.Text = "label2";
            // 
            // ClothoideDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(231, 344);
            this.Controls.Add(this.lParLB);
            this.Controls.Add(this.aParLB);
            this.Controls.Add(this.changeBtn);
            this.Controls.Add(this.pointBtn);
            this.Controls.Add(this.pictureBox5);
            this.Controls.Add(this.cancelBtn);
            this.Controls.Add(this.okBtn);
            this.Controls.Add(this.rTB);
            this.Controls.Add(this.label3);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ClothoideDialog";
            this.Text = "ClothoideDialog";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ClothoideDialog_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

    }
}
