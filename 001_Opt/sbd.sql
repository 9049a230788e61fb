CREATE TABLE Servicio (nombre TEXT(255), nombreMostrado TEXT(255), finalizar BIT, seguridad BIT, afectaRed BIT);
CREATE TABLE Version (id LONG, version TEXT(255), detalles MEMO);
CREATE TABLE LineaVersion (id LONG, version TEXT(255), detalles MEMO);
CREATE TABLE Cambios (cambio LONG, fecha DATETIME, descripcion MEMO);
