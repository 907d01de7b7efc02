// TallComponents.PDF names a Rectangle too; an unqualified Rectangle in this project is the System.Drawing one.
global using Rectangle = System.Drawing.Rectangle;
